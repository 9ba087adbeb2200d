/*
 * A button that is hidden and made unclickable while the GameController reports a pause, and
 * restored afterwards. Update polls the pause flag each frame and calls SetVisible or SetEnabled
 * only when the stored flag differs. Disabling clears the click listener, so the last non-null
 * listener is kept for re-enabling. Awake must find the controller and renderers before Start and
 * Update use them.
 */
using UnityEngine;

public class HUDButton : GUI3DItem
{
    protected GameController gameController;
    protected Renderer[] buttonRenderers;
    /// <summary>
    /// Updated only with non-null listeners, so clearing the listener on disable does not lose it.
    /// </summary>
    protected GUI3DItemEventListener lastClickListener;
    protected bool visible = true;
    protected bool buttonEnabled = true;

    public override void Awake()
    {
        base.Awake();
        gameController = FindObjectOfType(typeof(GameController)) as GameController;
        buttonRenderers = GetComponentsInChildren<Renderer>();
    }

    public override void Start()
    {
        base.Start();
        SetVisible(true);
        SetEnabled(true);
    }

    void Update()
    {
        // Comparing with the stored flags keeps renderers and listeners from being reset every
        // frame.
        if (gameController.Paused)
        {
            if (visible == true)
            {
                SetVisible(false);
            }
            if (buttonEnabled == true)
            {
                SetEnabled(false);
            }
        }
        else
        {
            if (visible == false)
            {
                SetVisible(true);
            }
            if (buttonEnabled == false)
            {
                SetEnabled(true);
            }
        }
    }

    public override void SetInputClickListener(GUI3DItemEventListener listener)
    {
        base.SetInputClickListener(listener);

        // SetEnabled(false) passes null through here, and skipping null keeps the listener that
        // enable restores.
        if (listener != null)
        {
            lastClickListener = listener;
        }
    }

    // Show and hide button
    protected void SetVisible(bool show)
    {
        // GetComponentsInChildren includes this object's own renderer along with its children's.
        foreach (Renderer rend in buttonRenderers)
        {
            rend.enabled = show;
        }

        visible = show;
    }

    // Enable and disable button
    protected void SetEnabled(bool enable)
    {
        if (enable == true)
        {
            SetInputClickListener(lastClickListener);
        }
        else
        {
            SetInputClickListener(null);
        }

        // Scale feedback follows the enabled state, so it is off while the button is disabled.
        this.useScaleFeedback = enable;

        buttonEnabled = enable;
    }
}
