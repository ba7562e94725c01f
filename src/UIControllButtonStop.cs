/// <summary>
/// Hero control: stop, or advance and attack.
/// </summary>
public class UIControllButtonStop : UIControllButton
{
}
