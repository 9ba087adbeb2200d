/*
 * A button that toggles the game controller's help display on each click.
 */
using UnityEngine;

public class HelpButton : BGButton
{
    public GameController gameController;

    /// <summary>
    /// Tracks locally which of show or hide to call next, starting from hidden.
    /// </summary>
    private bool helpVisible = false;

    public override void Start()
    {
        base.Start();

        onClickListener = HelpClickHandler;
        screenPosition.x = Screen.width;
    }
    //------------------------------------
    void HelpClickHandler(BGButton button)
    {
        if (!gameController)
        {
            return;
        }

        if (helpVisible)
        {
            gameController.HideHelp();
        }
        else
        {
            gameController.ShowHelp();
        }

        // This is reached only when a controller is assigned, so with none the flag never changes.
        helpVisible = !helpVisible;
    }
    //------------------------------------
    public override void Update()
    {
        base.Update();
    }
}
