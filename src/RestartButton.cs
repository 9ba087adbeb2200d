/*
 * A button that reloads the current scene by its build index, restarting the level.
 */
using UnityEngine;

public class RestartButton : BGButton
{

    public override void Start()
    {
        base.Start();
        onClickListener = RestartLevel;
    }
    //------------------------------------
    void RestartLevel(BGButton button)
    {
        Application.LoadLevel(Application.loadedLevel);
    }
    //------------------------------------
    public override void Update()
    {
        base.Update();
    }
}
