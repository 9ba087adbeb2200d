/*
 * Draws a clickable IMGUI button that uses the label's rect and style and calls a single listener
 * when it is pressed. An optional label is used as a tooltip: it is hidden so that it does not
 * draw itself, and the button draws it at that label's rect only while hovered.
 */
using UnityEngine;

[AddComponentMenu("BGTools/BGButton")]
public class BGButton : BGLabel
{
	public BGLabel tooltip;
	
	protected ButtonEventListener onClickListener;
	
	public delegate void ButtonEventListener(BGButton button);
	
	public override void Awake()
	{
		base.Awake();
		
		if (this.tooltip)
		{
			this.tooltip.visible = false;
		}
	}
	
	public override void OnGUI()
	{
		if (!this.visible)
		{
			return;
		}
		
		GUI.depth = this.layer;
		
		string tip;
		
		if (this.tooltip)
		{
			tip = this.tooltip.text;
		}
		else
		{
			tip = string.Empty;
		}
		
		// Putting the tooltip text in the GUIContent is what makes GUI.tooltip hold this text
		// while the pointer is over the button.
		GUIContent guiContent = new GUIContent(this.text, tip);
		
		if (GUI.Button(this.CalculateRect(), guiContent, this.style))
		{
			if (this.onClickListener != null)
			{
				this.onClickListener(this);
			}
		}
		
		// The text comparison makes the tooltip appear only while this button, and not some other
		// control, is hovered.
		if (this.tooltip && GUI.tooltip == this.tooltip.text)
		{
			GUI.Label(this.tooltip.GetRect(), GUI.tooltip, this.tooltip.style);
		}
	}
	
	public virtual void SetOnClickListener(ButtonEventListener listener)
	{
		// Replaces any earlier listener; only one is kept.
		this.onClickListener = listener;
	}
}
