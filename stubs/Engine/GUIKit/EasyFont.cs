// Stand-in for Easy Font: the dynamic-font text mesh keeps its text, size, anchor and alignment. No rendering.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	public enum TEXT_ANCHOR { MiddleLeft, MiddleCenter, MiddleRight }
	public enum TEXT_ALIGNMENT { left, center, right }
	string m_Text = "";

	public string Text { get { return m_Text; } set { m_Text = value ?? ""; } }
	public float Size { get; set; } = 16f;
	public TEXT_ANCHOR Textanchor { get; set; } = TEXT_ANCHOR.MiddleCenter;
	public TEXT_ALIGNMENT Textalignment { get; set; } = TEXT_ALIGNMENT.left;
}
