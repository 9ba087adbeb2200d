/*
 * Records one finger's touch from press to release and classifies it as a swipe. The constructor
 * stores the start position and time. UpdateTouchData appends intermediate positions and clears
 * allPointsClose once any point is at least MIN_SWIPE_DISTANCE from the start. CompleteTouchData
 * records the end and then runs ValidateSwipe. Calls carrying a different fingerId are logged and
 * ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchData
{
    public enum TouchDirection
    {
        None,
        Vertical,
        Horizontal,
        Free
    }

    public const float SWIPE_COMFORT_ZONE = 10f;
    public const float MIN_SWIPE_DISTANCE = 50f;
    public const float MAX_SWIPE_TIME = 1f;

    private int fingerId = -1;
    private float startTime;
    private float endTime;
    private Vector2 startPos = Vector2.zero;
    private Vector2 endPos = Vector2.zero;

    private List<Vector2> posArray;
    private bool complete;
    private bool isSwipe;
    /// <summary>
    /// Starts true and is only ever set back to false, so one far point is enough to keep it false
    /// for the rest of the touch.
    /// </summary>
    private bool allPointsClose = true;

    public TouchData(ScreenInput initialTouch)
    {
        fingerId = initialTouch.fingerId;
        // Time.time is the frame's start time, so a touch that begins and ends in the same frame
        // has a duration of 0.
        startTime = Time.time;
        startPos = initialTouch.position;
        posArray = new List<Vector2>();
        posArray.Add(initialTouch.position);

        complete = false;
        isSwipe = false;
        allPointsClose = true;
    }

    public void UpdateTouchData(ScreenInput midTouch)
    {
        if (fingerId == midTouch.fingerId)
        {
            posArray.Add(midTouch.position);
            
            if (allPointsClose)
            {
                // This is measured from the start point, not the previous point, so a drag that
                // goes out 60 units and comes back still counts as not close.
                float distanceOfTouch = GetDistanceToPoint(midTouch.position);
                if (distanceOfTouch >= MIN_SWIPE_DISTANCE)
                {
                    allPointsClose = false;
                }
            }
        }
        else
        {
            Debug.Log("Warning: Trying to update a TouchData with different fingers!");
        }
    }

    public void CompleteTouchData(ScreenInput finalTouch)
    {
        if (fingerId == finalTouch.fingerId)
        {
            endTime = Time.time;
            endPos = finalTouch.position;
            // The final position is not checked against allPointsClose; only intermediate updates
            // change that flag.
            posArray.Add(finalTouch.position);

            complete = true;
            ValidateSwipe();
        }
        else
        {
            Debug.Log("Warning: Trying to complete a TouchData with different fingers!");
        }
    }

    public int FingerId
    {
        get
        {
            return fingerId;
        }
    }

    public bool IsComplete()
    {
        return complete;
    }

    public bool IsSwipe()
    {
        return isSwipe;
    }

    public bool AllPointsClose()
    {
        return allPointsClose;
    }

    public float GetDistanceToPoint(Vector2 midPos)
    {
        return Vector2.Distance(startPos, midPos);
    }

    public float GetDistance()
    {
        if (!complete)
        {
            Debug.Log("Warning: Asking for distance over incomplete touch data!");
            return 0f;
        }

        return Vector2.Distance(startPos, endPos);
    }

    public float GetTime()
    {
        if (!complete)
        {
            Debug.Log("Warning: Asking for time over incomplete touch data!");
            return 0f;
        }

        return endTime - startTime;
    }

    private void ValidateSwipe()
    {
        if (!complete)
        {
            Debug.Log("Warning: Trying to validate incomplete touch data!");
            return;
        }

        float dist = GetDistance();
        float time = GetTime();

        // Only the straight-line distance from start to end counts. For example, 60 units in 0.4 s
        // is a swipe, while 60 units in 1.2 s is not.
        if (dist >= MIN_SWIPE_DISTANCE && time <= MAX_SWIPE_TIME)
        {
            isSwipe = true;
        }
        else
        {
            isSwipe = false;
        }
    }
}
