/*
 * Pans a set of cameras sideways as a scroll bar is dragged. Start records each camera's starting
 * position, then a press, enter or move on the bar updates the scroll and shifts every camera
 * along X.
 */
using UnityEngine;

public class CameraScrollControl : ScrollBar
{
    public Camera[] controlledCams;
    public float totalScrollDistance;

    private Vector3[] camOriginalPos;

    public override void Start()
    {
        base.Start();
        // Positions are captured once, and each shift is applied from them rather than from the
        // current position, so repeated moves do not add up.
        camOriginalPos = new Vector3[controlledCams.Length];
        for (int i = 0; i < controlledCams.Length; i++)
        {
            camOriginalPos[i] = controlledCams[i].transform.position;
        }
        SetInputDownListener(UpdateCameraPos);
        SetInputEnterListener(UpdateCameraPos);
        SetInputMoveListener(UpdateCameraPos);
    }

    protected void UpdateCameraPos(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        UpdateScrollPosition(item, touch, touch3D);

        // The change is measured from the inherited originalPercent and subtracted. For example,
        // 0.25 with totalScrollDistance 8 moves every camera 2 units toward negative X.
        float scrollChange = GetScrollPercent() - originalPercent;
        Vector3 scrollShift = new Vector3(scrollChange * totalScrollDistance, 0, 0);
        for (int i = 0; i < controlledCams.Length; i++)
        {
            controlledCams[i].transform.position = camOriginalPos[i] - scrollShift;
        }
    }
}
