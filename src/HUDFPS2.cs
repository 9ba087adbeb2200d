/*
 * Draws a frame-rate label near the top-right corner, refreshing the figure about once per second.
 */
using UnityEngine;

public class HUDFPS2 : MonoBehaviour
{

    private int fps = 0, fpsCount = 0;
    private float sec = 0, lastTime = 0;

    private option countMode = option.PerSecond;
    private enum option
    {
        PerDuration, PerSecond
    };

    private float duration = 0.1f;

    void Update()
    {
        if (countMode == option.PerSecond)
        {
            sec += Time.deltaTime;

            // Time.deltaTime is scaled, so scaling the threshold keeps the window near one real
            // second; at timeScale 0.5 it closes after summing to 0.5.
            if (sec >= 1.0f * Time.timeScale)
            {
                sec = 0;
                // The frames counted in the closed window become the shown rate.
                fps = fpsCount;
                fpsCount = 0;
            }

            fpsCount++;

        }
        else
        {
            if (lastTime >= duration)
            {
                fpsCount = 0;
                sec = 0;
                // Every duration seconds, this estimates the rate from one frame: with deltaTime
                // 0.02 at timeScale 1, the loop counts 50.
                while (sec < 1.0f * Time.timeScale)
                {
                    sec += Time.deltaTime;
                    fpsCount++;
                }
                fps = fpsCount;
                lastTime = 0;
            }
            else
            {
                lastTime += Time.deltaTime;
            }
        }
    }
    void OnGUI()
    {
        int x = Screen.width - 200, y = 10;
        GUI.Label(new Rect(x, y, 100, 100), "fps: " + fps);
    }
}
