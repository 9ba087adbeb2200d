using UnityEngine;

/// <summary>
/// Text label of the 3-D GUI; setting text updates the TextMesh on its object.
/// </summary>
public class GUI3DText : MonoBehaviour
{
	private TextMesh textMesh;
	private string currentText = string.Empty;

	public string text
	{
		get
		{
			TextMesh mesh = GetTextMesh();
			if (mesh)
			{
				return mesh.text;
			}
			return currentText;
		}
		set
		{
			currentText = value;
			TextMesh mesh = GetTextMesh();
			if (mesh)
			{
				mesh.text = value;
			}
		}
	}

	private TextMesh GetTextMesh()
	{
		if (!textMesh)
		{
			textMesh = GetComponent<TextMesh>();
			if (!textMesh)
			{
				textMesh = GetComponentInChildren<TextMesh>();
			}
		}
		return textMesh;
	}
}
