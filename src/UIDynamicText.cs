using UnityEngine;

/// <summary>
/// Dynamic-font label on Easy Font, with the Hide/SetColor API of the GUI kit's SpriteText.
/// </summary>
public class UIDynamicText : EasyFontTextMesh
{
	Color m_Color = Color.white;

	public void Hide(bool tf)
	{
		renderer.enabled = !tf;
	}

	public void SetColor(Color cr)
	{
		m_Color = cr;
	}

	public void SetAlpha(float a)
	{
		m_Color.a = a;
	}

	/// <summary>
	/// Estimated size of the rendered text: the longest line at 0.6 of Size per character, one
	/// Size per line. Example: "abc\nde" at Size 20 gives 36 x 40.
	/// </summary>
	public Vector2 pixelSize
	{
		get
		{
			if (string.IsNullOrEmpty(Text))
				return Vector2.zero;

			string[] lines = Text.Split('\n');
			int longest = 0;
			foreach (string line in lines)
				longest = Mathf.Max(longest, line.TrimEnd('\r').Length);

			return new Vector2(longest * Size * 0.6f, lines.Length * Size);
		}
	}
}
