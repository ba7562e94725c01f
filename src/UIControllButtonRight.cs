/// <summary>
/// Hero control: move right while held.
/// </summary>
public class UIControllButtonRight : UIControllButton
{
}
