/*
 * Draws a text label with IMGUI at a screen position, laying out its rect from width, height and
 * an anchor. When width or height is zero, the size is taken from the style's normal background
 * texture in Awake or when that texture is set. Subclasses override OnGUI and reuse CalculateRect
 * for their own controls.
 */
using UnityEngine;

[AddComponentMenu("BGTools/BGLabel")]
public class BGLabel : MonoBehaviour
{
	public string text;
	public Vector2 screenPosition;
	public TextAnchor positionAnchor;
	
	public float width;
	public float height;
	public int layer;
	public GUIStyle style;
	
	public bool visible = true;
	
	public virtual void Awake()
	{		
		// If no normal background texture is set, the size stays zero and the label draws with an
		// empty rect.
		if (this.width == 0 ||
		    this.height == 0)
		{
			this.SetSizeToNormalTexture();
		}
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void OnGUI()
	{
		if (!this.visible)
		{
			return;
		}
		
		// In IMGUI, lower depth values draw on top of higher ones.
		GUI.depth = this.layer;

		GUI.Label(this.CalculateRect(), this.text, this.style);
	}
	
	public virtual Rect GetRect()
	{
		return this.CalculateRect();
	}
	
	public virtual void SetNormalTexture(Texture2D texture)
	{
		this.style.normal.background = texture;
		
		// An explicit size is kept; only an unset size is replaced by the new texture's size.
		if (this.width == 0 ||
		    this.height == 0)
		{
			this.SetSizeToNormalTexture();
		}
	}
	
	public virtual void SetHoverTexture(Texture2D texture)
	{
		this.style.hover.background = texture;
	}
	
	public virtual void SetSizeToNormalTexture()
	{
		if (this.style.normal.background)
		{
			this.width = this.style.normal.background.width;
			this.height = this.style.normal.background.height;
		}
	}
	
	public virtual void SetSizeToText()
	{
		// The measured size includes the style's padding and font, not just the characters.
		Vector2 size = this.style.CalcSize(new GUIContent(this.text));
		this.width = size.x;
		this.height = size.y;
	}
	
	public virtual void SetPosition(float x, float y)
	{
		this.screenPosition.x = x;
		this.screenPosition.y = y;
	}
	
	/// <summary>
	/// The anchor names which point of the rect sits at screenPosition; with MiddleCenter, position
	/// (100,50) and size 40x20 give a rect at (80,40).
	/// </summary>
	protected virtual Rect CalculateRect()
	{
		float x = 0;
		float y = 0;
		
		switch (positionAnchor)
		{
		case TextAnchor.LowerCenter:
			x = this.screenPosition.x - this.width / 2;
			y = this.screenPosition.y - this.height;
			break;

		case TextAnchor.LowerLeft:
			x = this.screenPosition.x;
			y = this.screenPosition.y - this.height;
			break;

		case TextAnchor.LowerRight:
			x = this.screenPosition.x - this.width;
			y = this.screenPosition.y - this.height;
			break;

		case TextAnchor.MiddleCenter:
			x = this.screenPosition.x - this.width / 2;
			y = this.screenPosition.y - this.height / 2;
			break;

		case TextAnchor.MiddleLeft:
			x = this.screenPosition.x;
			y = this.screenPosition.y - this.height / 2;
			break;

		case TextAnchor.MiddleRight:
			x = this.screenPosition.x - this.width;
			y = this.screenPosition.y - this.height / 2;
			break;
		
		case TextAnchor.UpperCenter:
			x = this.screenPosition.x - this.width / 2;
			y = this.screenPosition.y;
			break;
		
		case TextAnchor.UpperLeft:
			x = this.screenPosition.x;
			y = this.screenPosition.y;
			break;
		
		case TextAnchor.UpperRight:
			x = this.screenPosition.x - this.width;
			y = this.screenPosition.y;
			break;
		}
		
		return new Rect(x, y, this.width, this.height);
	}
}
