/*
 * Plays a frame-by-frame animation by loading numbered Texture2D assets from a Resources folder
 * into mTex, one per tick, while OnGUI draws whatever mTex holds on every GUI pass. Start launches
 * the PlayVideo coroutine with the inspector settings, and after the last frame the coroutine
 * loads the scene named by nextScene. The frame count comes from how many textures the folder
 * holds, so frames are expected to be numbered from zero without gaps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Movie : MonoBehaviour
{
    public Texture2D mTex;

    public float FPS;

    public int zeroes;

    public string nextScene;

    public string folder;

    public int rectW;

    public int rectH;

    public Movie()
    {
        FPS = 30f;
        zeroes = 5;
        nextScene = "11";
        folder = "intro_";
        rectW = 800;
        rectH = 400;
    }

    public virtual void Start()
    {
        // FPS is truncated to an int here, so a value of 29.9 plays at 29 frames per second.
        StartCoroutine_Auto(PlayVideo((int)FPS, folder, zeroes, nextScene));
    }

    public virtual void Update()
    {
    }

    public virtual IEnumerator PlayVideo(int fps, string path, int numberDigits, string levelAfter)
    {
        var i = 0;
        var end = false;
        // An empty folder gives -1, so the loop exits at once and the next scene loads.
        var lastFrame = UnityScript.Lang.Extensions.get_length(Resources.LoadAll(path, typeof(Texture2D))) - 1;
        print(lastFrame.ToString());
        while (!end)
        {
            string indexString = null;
            // Playback stops only after the frame at index lastFrame has been shown and waited on.
            if (i > lastFrame)
            {
                end = true;
                break;
            }
            // These branches pad i with zeros to numberDigits characters: with 5 digits, i = 7
            // gets four zeros for "00007", and i = 123 gets two for "00123".
            if (i < 10 && i >= 0)
            {
                for (var k = 0; k < numberDigits - 1; k++)
                    indexString = RuntimeServices.op_Addition(indexString,"0");
                indexString = RuntimeServices.op_Addition(indexString,i);
            }
            if (i < 100 && i >= 10)
            {
                for (var l = 0; l < numberDigits - 2; l++)
                    indexString = RuntimeServices.op_Addition(indexString,"0");
                indexString = RuntimeServices.op_Addition(indexString,i);
            }
            if (i < 1000 && i >= 100)
            {
                for (var m = 0; m < numberDigits - 3; m++)
                    indexString = RuntimeServices.op_Addition(indexString,"0");
                indexString = RuntimeServices.op_Addition(indexString,i);
            }
            if (i < 10000 && i >= 1000)
            {
                for (var n = 0; n < numberDigits - 4; n++)
                    indexString = RuntimeServices.op_Addition(indexString,"0");
                indexString = RuntimeServices.op_Addition(indexString,i);
            }
            // The folder name also serves as the file prefix: with "intro_" and i = 7 this builds
            // "intro_/intro_00007".
            var imageToLoad = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path,"/"),path),indexString);
            print(imageToLoad);
            mTex = (Texture2D)Resources.Load(imageToLoad);
            i++;
            // The division is in floating point, so at 30 fps each frame stays about 0.033
            // seconds.
            yield return new WaitForSeconds(1f / fps);
        }
        Application.LoadLevel(levelAfter);
        yield break;
    }

    public virtual void OnGUI()
    {
        // The frame is stretched to rectW by rectH pixels from the screen's top-left corner.
        GUI.DrawTexture(new Rect(0f, 0f, rectW, rectH), mTex);
    }

    public virtual void Main()
    {
    }
}
