/*
 * Turns mouse events on this object's collider into three optional callbacks: click, pointer over
 * and pointer out. A click fires on release only if the press began on this object and the pointer
 * did not leave it in between.
 */
using UnityEngine;

[AddComponentMenu("BGTools/Button3D")]
public class Button3D : MonoBehaviour
{
	protected Button3DEventListener onClickListener;
	protected Button3DEventListener onMouseOverListener;
	protected Button3DEventListener onMouseOutListener;
	protected bool clickStart;

	public delegate void Button3DEventListener(Button3D button);
	
	public virtual void SetOnClickListener(Button3DEventListener listener)
	{
		// Each setter keeps only one listener and replaces any earlier one.
		this.onClickListener = listener;
	}
	
	public virtual void SetOnMouseOverListener(Button3DEventListener listener)
	{
		this.onMouseOverListener = listener;
	}
	
	public virtual void SetOnMouseOutListener(Button3DEventListener listener)
	{
		this.onMouseOutListener = listener;
	}
	
	public virtual void OnMouseDown()
	{
		// Marks that the press started here, so a release that follows a press begun elsewhere
		// does not count as a click.
		this.clickStart = true;
	}

	public virtual void OnMouseUp()
	{
		if (this.onClickListener != null && this.clickStart)
		{
			this.onClickListener(this);
		}

		// Cleared after every release so that each click needs a fresh press.
		this.clickStart = false;
	}
	
	public virtual void OnMouseEnter()
	{
		if (this.onMouseOverListener != null)
		{
			this.onMouseOverListener(this);
		}
	}
	
	public virtual void OnMouseExit()
	{
		if (this.onMouseOutListener != null)
		{
			this.onMouseOutListener(this);
		}

		// Leaving cancels a pending click, so dragging off and then releasing does nothing.
		this.clickStart = false;
	}

}
