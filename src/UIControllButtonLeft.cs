/// <summary>
/// Hero control: move left while held.
/// </summary>
public class UIControllButtonLeft : UIControllButton
{
}
