/*
 * Joins the string forms of all arguments through one shared StringBuilder, cleared at each call.
 */
using System.Text;

public class SB
{
    static StringBuilder sb = new StringBuilder();

    public static string Str(params object[] str)
    {
        sb.Remove(0, sb.Length);

        for (int i = 0; i < str.Length; i++) {
            sb.Append(str[i]);
        }

        return sb.ToString();
    }
}
