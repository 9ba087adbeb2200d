/*
 * A button that asks its assigned ScrollableGameController to focus the next item when clicked.
 */
using UnityEngine;

public class FocusButton : BGButton
{
    public ScrollableGameController gameController;

    public override void Start()
    {
        base.Start();

        onClickListener = RingFocusHandler;
        // Sets the x of the inherited screenPosition to the screen width.
        screenPosition.x = Screen.width;
    }
    //------------------------------------
    void RingFocusHandler(BGButton button)
    {

        // With no controller assigned, a click does nothing.
        if (!gameController)
        {
            return;
        }

        gameController.FocusNext();
    }
    //------------------------------------
    public override void Update()
    {
        base.Update();
    }
}
