/*
 * A button placed over a world object that spawns a copy of an impulse prefab at that object's
 * position when pressed.
 */
using UnityEngine;

public class ImpulseButton : BGButton
{
    public TouchImpulse impulseObject;

    public override void Start()
    {
        base.Start();

        onClickListener = OnPress;

        screenPosition = Camera.main.WorldToScreenPoint(transform.position);

        // Screen points have their origin at the bottom left, so y is flipped to measure from the
        // top.
        screenPosition.y = Screen.height - screenPosition.y;
    }
    //------------------------------------
    void OnPress(BGButton button)
    {
        if (impulseObject)
        {
            Instantiate(impulseObject, transform.position, Quaternion.identity);
        }
    }
    //------------------------------------
    public override void Update()
    {
        base.Update();
    }
}
