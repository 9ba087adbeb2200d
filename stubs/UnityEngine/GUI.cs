// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUIContent, GUIStyle, GUIStyleState, TextAnchor), GUITexture and Gizmos: buttons answer the host's clicks, nothing is drawn.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public class GUIContent
	{
		public string text;
		public string tooltip;

		public GUIContent(string text)
		{
			this.text = text;
			this.tooltip = string.Empty;
		}

		public GUIContent(string text, string tooltip)
		{
			this.text = text;
			this.tooltip = tooltip;
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	[System.Serializable]
	public class GUIStyle
	{
		private GUIStyleState normalState = new GUIStyleState();
		private GUIStyleState hoverState = new GUIStyleState();

		public GUIStyleState normal
		{
			get { return normalState; }
			set { normalState = value; }
		}

		public GUIStyleState hover
		{
			get { return hoverState; }
			set { hoverState = value; }
		}

		// 0 means the default font size.
		public int fontSize { get; set; }

		// A plain measure: half the font size per character wide, the font size high.
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 12f;
			int chars = content == null || content.text == null ? 0 : content.text.Length;
			return new Vector2(chars * size * 0.5f, size);
		}

		// A style named by a string: in the engine a skin lookup; here a plain style.
		public static implicit operator GUIStyle(string str)
		{
			return new GUIStyle();
		}
	}

	public static class GUI
	{
		private static int clickTakenFrame = -1;
		private static int tooltipFrame = -1;
		private static string currentTooltip = string.Empty;

		public static int depth { get; set; }

		// The tooltip of the control under the mouse this frame; empty if none.
		public static string tooltip
		{
			get
			{
				NewFrameTooltip();
				return currentTooltip;
			}
			set
			{
				NewFrameTooltip();
				currentTooltip = value ?? string.Empty;
			}
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Clicked(position);
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			if (content != null && Hovered(position))
			{
				tooltip = content.tooltip;
			}
			return Clicked(position);
		}

		public static void Label(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		// The mouse position in GUI coordinates: origin at the top left, y down.
		private static bool Hovered(Rect rect)
		{
			Vector3 mouse = Input.mousePosition;
			float x = mouse.x;
			float y = Screen.height - mouse.y;
			return x >= rect.x && x < rect.x + rect.width && y >= rect.y && y < rect.y + rect.height;
		}

		// A click is the mouse button released this frame inside the rect. As in the engine, the
		// first button that takes the click uses it up; later buttons that frame see none.
		private static bool Clicked(Rect rect)
		{
			if (clickTakenFrame == Input.frame || !Input.GetMouseButtonUp(0) || !Hovered(rect))
			{
				return false;
			}
			clickTakenFrame = Input.frame;
			return true;
		}

		private static void NewFrameTooltip()
		{
			if (tooltipFrame != Input.frame)
			{
				tooltipFrame = Input.frame;
				currentTooltip = string.Empty;
			}
		}
	}

	public class GUITexture : Behaviour
	{
		// The engine's default tint: half grey, half transparent.
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	// Editor drawing, used only in OnDrawGizmos: draws nothing.
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}
}
