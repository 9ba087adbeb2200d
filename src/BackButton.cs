/*
 * A GUI3DItem button that carries which scene it leads back to, defaulting to None.
 */
using UnityEngine;

public class BackButton : GUI3DItem
{
    public enum SceneEnum
    {
        None, TitleScreen, AreaSelection
    }

    public SceneEnum backToScene = SceneEnum.None;
}
