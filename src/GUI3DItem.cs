using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every 3-D GUI element (an object with a collider on the "GUI" layer). GUIInputController
/// hands each touch to HandleInput on every item, with the item its ray hit; the item turns that into
/// Down, Up, Click, Enter, Exit, Move, Stationary and Cancel events for the listeners set on it.
/// It has no Update of its own, so subclasses are free to declare theirs.
/// </summary>
public class GUI3DItem : MonoBehaviour
{
	public delegate void GUI3DItemEventListener(GUI3DItem item, ScreenInput touch, Vector3 touch3D);

	// One finger this item is following: either it pressed the item, or it slid onto it.
	protected class TrackedInput
	{
		public int fingerId;
		public bool pressedHere;		//the touch began over this item
		public bool inside;				//the finger is over this item now
		public bool leftOnce;			//the finger has been outside since its press
		public bool dragging;			//the finger has moved moveThreshold pixels or more
		public Vector2 startPos;		//screen position of the press, or of the entry

		public TrackedInput(int id, Vector2 pos, bool pressed)
		{
			fingerId = id;
			startPos = pos;
			pressedHere = pressed;
			inside = true;
			leftOnce = false;
			dragging = false;
		}
	}

	[Tooltip("Pixels a finger must move from its press before Move events replace Stationary ones")]
	public float moveThreshold = 5f;
	[Tooltip("Shrink the item while a finger is down on it")]
	public bool useScaleFeedback = true;
	[Tooltip("Scale factor while pressed (below 1)")]
	public float feedbackScale = 0.9f;
	[Tooltip("Place and size the item from relativePos and relativeSingleSize")]
	public bool useRelativeData = false;
	[Tooltip("Screen position in fractions: x from the left edge, y from the bottom edge")]
	public Vector2 relativePos = new Vector2(0.5f, 0.5f);
	[Tooltip("Item height as a fraction of the screen height")]
	public float relativeSingleSize = 0.1f;

	// Whether the finger of the event being reported pressed this item and never left it.
	protected bool inputAlwaysInside = false;
	protected Vector3 originalScale = Vector3.one;
	protected bool feedbackShown = false;
	protected List<TrackedInput> trackedInputs = new List<TrackedInput>();

	protected GUI3DItemEventListener inputClickListener;
	protected GUI3DItemEventListener inputDownListener;
	protected GUI3DItemEventListener inputUpListener;
	protected GUI3DItemEventListener inputMoveListener;
	protected GUI3DItemEventListener inputStationaryListener;
	protected GUI3DItemEventListener inputEnterListener;
	protected GUI3DItemEventListener inputExitListener;
	protected GUI3DItemEventListener inputCancelListener;

	// Shared by every item; found again after a scene load destroys the old camera.
	private static Camera guiCamera;

	public int GuiItemId { get; set; }

	/// <summary>
	/// Only records the rest scale. Listeners are left alone: other objects set them in their own
	/// Awake, which may run before this one.
	/// </summary>
	public virtual void Awake()
	{
		originalScale = transform.localScale;
	}

	public virtual void Start()
	{
		if (useRelativeData)
		{
			SetRelativeScreenData();
		}
	}

	//--- Listeners (each setter replaces the previous listener; null clears it) -----------------

	public virtual void SetInputClickListener(GUI3DItemEventListener listener)
	{
		inputClickListener = listener;
	}

	public void SetInputDownListener(GUI3DItemEventListener listener)
	{
		inputDownListener = listener;
	}

	public void SetInputUpListener(GUI3DItemEventListener listener)
	{
		inputUpListener = listener;
	}

	public void SetInputMoveListener(GUI3DItemEventListener listener)
	{
		inputMoveListener = listener;
	}

	public void SetInputStationaryListener(GUI3DItemEventListener listener)
	{
		inputStationaryListener = listener;
	}

	public void SetInputEnterListener(GUI3DItemEventListener listener)
	{
		inputEnterListener = listener;
	}

	public void SetInputExitListener(GUI3DItemEventListener listener)
	{
		inputExitListener = listener;
	}

	public void SetInputCancelListener(GUI3DItemEventListener listener)
	{
		inputCancelListener = listener;
	}

	//--- Input ---------------------------------------------------------------------------------

	/// <summary>
	/// Called for every touch on every item. hitItem is the item under the finger (or null).
	/// Began over the item: Down. A finger that is not followed yet and is over the item: Enter.
	/// A followed finger leaving: Exit (a finger that only slid on is then forgotten; the pressing
	/// one is kept, so it can enter again and still gets Up). Over the item: Move once the finger
	/// has moved moveThreshold pixels from its press (or entry), Stationary before that or while it
	/// rests. Ended or Canceled of a followed finger: Up; then Click if it ended over the item after
	/// pressing it, or Cancel if it was canceled.
	/// </summary>
	public void HandleInput(ScreenInput touch, Vector3 hitPoint, GUI3DItem hitItem)
	{
		if (touch == null || !this)
		{
			return;
		}

		// A hidden or disabled item is never over a finger: fingers it follows get their Exit and
		// Up, but nothing new starts on it.
		bool over = (hitItem == this) && enabled && gameObject.activeInHierarchy;
		Vector3 touch3D = over ? hitPoint : GetTouchPointOnItemPlane(touch.position, hitPoint);
		TrackedInput tracked = GetTrackedInput(touch.fingerId);

		switch (touch.phase)
		{
		case TouchPhase.Began:
			// The same id beginning again means its end was never seen (emulated touches share one id):
			// the old press ends with Up, so what it started (a propeller) stops.
			if (tracked != null)
			{
				trackedInputs.Remove(tracked);
				UpdateScaleFeedback();
				Fire(inputUpListener, touch, touch3D);
			}
			if (over)
			{
				trackedInputs.Add(new TrackedInput(touch.fingerId, touch.position, true));
				inputAlwaysInside = true;
				UpdateScaleFeedback();
				Fire(inputDownListener, touch, touch3D);
			}
			break;

		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			if (tracked == null)
			{
				if (over)
				{
					// A finger that pressed elsewhere slides onto the item.
					trackedInputs.Add(new TrackedInput(touch.fingerId, touch.position, false));
					inputAlwaysInside = false;
					UpdateScaleFeedback();
					Fire(inputEnterListener, touch, touch3D);
				}
			}
			else if (tracked.inside && !over)
			{
				tracked.inside = false;
				tracked.leftOnce = true;
				if (!tracked.pressedHere)
				{
					trackedInputs.Remove(tracked);
				}
				inputAlwaysInside = false;
				UpdateScaleFeedback();
				Fire(inputExitListener, touch, touch3D);
			}
			else if (!tracked.inside && over)
			{
				// The pressing finger comes back onto the item.
				tracked.inside = true;
				inputAlwaysInside = false;
				UpdateScaleFeedback();
				Fire(inputEnterListener, touch, touch3D);
			}
			else if (tracked.inside)
			{
				inputAlwaysInside = tracked.pressedHere && !tracked.leftOnce;
				if (touch.phase == TouchPhase.Moved && !tracked.dragging &&
					Vector2.Distance(touch.position, tracked.startPos) >= moveThreshold)
				{
					tracked.dragging = true;
				}
				if (touch.phase == TouchPhase.Moved && tracked.dragging)
				{
					Fire(inputMoveListener, touch, touch3D);
				}
				else
				{
					Fire(inputStationaryListener, touch, touch3D);
				}
			}
			break;

		case TouchPhase.Ended:
		case TouchPhase.Canceled:
			if (tracked != null)
			{
				trackedInputs.Remove(tracked);
				inputAlwaysInside = tracked.pressedHere && !tracked.leftOnce && over;
				bool click = touch.phase == TouchPhase.Ended && tracked.pressedHere && over;
				UpdateScaleFeedback();
				Fire(inputUpListener, touch, touch3D);
				if (touch.phase == TouchPhase.Canceled)
				{
					Fire(inputCancelListener, touch, touch3D);
				}
				else if (click)
				{
					Fire(inputClickListener, touch, touch3D);
				}
			}
			break;
		}
		// A scale set from outside (SetFeedbackScale) lasts only until the next input with no finger on the item.
		UpdateScaleFeedback();
	}

	protected TrackedInput GetTrackedInput(int fingerId)
	{
		for (int i = 0; i < trackedInputs.Count; i++)
		{
			if (trackedInputs[i].fingerId == fingerId)
			{
				return trackedInputs[i];
			}
		}
		return null;
	}

	protected void Fire(GUI3DItemEventListener listener, ScreenInput touch, Vector3 touch3D)
	{
		if (listener != null)
		{
			listener(this, touch, touch3D);
		}
	}

	/// <summary>
	/// For a finger that is not over this item, the touch is placed where its ray crosses the plane
	/// through the item facing the GUI camera, instead of on whatever else was hit.
	/// </summary>
	protected Vector3 GetTouchPointOnItemPlane(Vector2 screenPos, Vector3 fallback)
	{
		Camera cam = GetGUICamera();
		if (cam == null)
		{
			return fallback;
		}
		Ray ray = cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
		Vector3 normal = cam.transform.forward;
		float denom = Vector3.Dot(ray.direction, normal);
		if (Mathf.Abs(denom) < 0.0001f)
		{
			return fallback;
		}
		float dist = Vector3.Dot(transform.position - ray.origin, normal) / denom;
		return ray.origin + ray.direction * dist;
	}

	//--- Scale feedback ------------------------------------------------------------------------

	// Shrinks the item while a finger is over it, and restores it once none is (also after an
	// explicit SetFeedbackScale, at the next input, so a press always ends at the rest scale).
	protected void UpdateScaleFeedback()
	{
		bool fingerInside = false;
		for (int i = 0; i < trackedInputs.Count; i++)
		{
			if (trackedInputs[i].inside)
			{
				fingerInside = true;
				break;
			}
		}

		if (fingerInside && useScaleFeedback)
		{
			if (!feedbackShown)
			{
				SetFeedbackScale();
			}
		}
		else if (feedbackShown)
		{
			SetOriginalScale();
		}
	}

	public void SetFeedbackScale()
	{
		transform.localScale = originalScale * feedbackScale;
		feedbackShown = true;
	}

	public void SetOriginalScale()
	{
		transform.localScale = originalScale;
		feedbackShown = false;
	}

	//--- Relative screen layout ----------------------------------------------------------------

	/// <summary>
	/// With useRelativeData, moves the item to relativePos and sizes it from relativeSingleSize,
	/// through the GUI camera and at the item's current depth. relativePos is a viewport
	/// fraction: x runs from the left edge (0) to the right edge (1) and y from the BOTTOM edge (0)
	/// up to the top edge (1), as LevelVisualControl reads it ((0.5, 0.8) near the top, y 2.0 past
	/// the top). relativeSingleSize is the item's height as a fraction of the screen height; its
	/// width and depth keep their proportion to it. A size of 0 or less leaves the scale alone.
	/// </summary>
	public virtual void SetRelativeScreenData()
	{
		if (!useRelativeData)
		{
			return;
		}
		Camera cam = GetGUICamera();
		if (cam == null)
		{
			return;
		}

		float depth = Vector3.Dot(transform.position - cam.transform.position, cam.transform.forward);
		if (!cam.orthographic && depth <= cam.nearClipPlane)
		{
			depth = cam.nearClipPlane;
		}
		transform.position = cam.ViewportToWorldPoint(new Vector3(relativePos.x, relativePos.y, depth));

		if (relativeSingleSize > 0f)
		{
			Vector3 bottom = cam.ViewportToWorldPoint(new Vector3(0.5f, 0f, depth));
			Vector3 top = cam.ViewportToWorldPoint(new Vector3(0.5f, 1f, depth));
			float worldSize = relativeSingleSize * Vector3.Distance(bottom, top);
			float parentScaleY = transform.parent ? Mathf.Abs(transform.parent.lossyScale.y) : 1f;
			if (parentScaleY < 0.0001f)
			{
				return;
			}
			float restWorldY = Mathf.Abs(originalScale.y) * parentScaleY;
			if (restWorldY > 0.0001f)
			{
				originalScale = originalScale * (worldSize / restWorldY);
			}
			else
			{
				originalScale = Vector3.one * (worldSize / parentScaleY);
			}
			transform.localScale = feedbackShown ? originalScale * feedbackScale : originalScale;
		}
	}

	protected static Camera GetGUICamera()
	{
		if (guiCamera == null)
		{
			GUI3DCamera guiCam = (GUI3DCamera)FindObjectOfType(typeof(GUI3DCamera));
			guiCamera = guiCam ? guiCam.GetCamera() : Camera.main;
		}
		return guiCamera;
	}
}
