/*
 * A button that loads the scene with the build index set in levelToLoad.
 */
using UnityEngine;

public class LoadTestLevelButton : BGButton
{
    public int levelToLoad;

    public override void Start()
    {
        base.Start();
        onClickListener = LoadLevel;
    }
    //------------------------------------
    void LoadLevel(BGButton button)
    {
        Application.LoadLevel(levelToLoad);
    }
    //------------------------------------
    public override void Update()
    {
        base.Update();
    }
}
