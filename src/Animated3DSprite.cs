/*
 * Plays a flipbook animation by switching on one child MeshRenderer's GameObject at a time and
 * switching off all the others. Awake collects the child renderers and sorts them by name into
 * frame order. Play runs the Animate coroutine inside a Task, and each step shows the current
 * frame, moves the index forward or backward, handles the end of the sequence according to
 * wrapMode, then waits. Pause, Resume, Stop, OnEnable and OnDisable all work on that one Task, so
 * disabling the object pauses playback and enabling it again resumes it.
 */
using UnityEngine;
using System.Collections;
using System;

public class Animated3DSprite : MonoBehaviour
{
	public float FPS = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
	public bool playAutomatically = true;
	
	public bool playBackwards = false;
	public bool startRandomFrame = false;
	
	private MeshRenderer[] frames;
	private int currentFrame;
	private Task animationRoutine;
	private float secondsToWait = 1;

	void Awake()
	{
		// The delay is computed once, so changing FPS after Awake has no effect; 30 FPS gives
		// about 0.033 seconds per frame.
		this.secondsToWait = 1f/FPS;
		this.frames = this.GetComponentsInChildren<MeshRenderer>();
		// Names are compared as strings, so "Frame10" sorts before "Frame2" unless the numbers are
		// zero-padded.
		Array.Sort(this.frames, this.FrameCompare);
	}
	
	void Start ()
	{
		this.SetInitialFrame();
		
		if (this.playAutomatically)
		{
			this.Play();
		}
	}

	void OnEnable()
	{
		if (this.animationRoutine != null &&
		    this.animationRoutine.Running &&
		    this.animationRoutine.Paused)
		{
			this.animationRoutine.Unpause();
		}
	}
	
	void OnDisable()
	{
		if (this.animationRoutine != null &&
		    this.animationRoutine.Running)
		{
			this.animationRoutine.Pause();
		}
	}
	
	public void Play()
	{
		if (this.frames.Length == 0)
		{
			Debug.Log("Warning: Trying to animate an Animated3DSprite without frames!");
			return;
		}
		
		// A single frame is already shown by SetInitialFrame in Start, so no coroutine is needed.
		if (this.frames.Length == 1)
		{
			return;
		}
		
		if (this.animationRoutine != null &&
		    this.animationRoutine.Running)
		{
			this.animationRoutine.Stop();
		}
		
		// PingPong may have flipped playBackwards, so a restart can begin from the last frame
		// instead of the first.
		this.SetInitialFrame();
		
		this.animationRoutine = new Task(this.Animate(), true);
	}
	
	public void Pause()
	{
		if (this.animationRoutine != null &&
		    this.animationRoutine.Running)
		{
			this.animationRoutine.Pause();
		}
	}

	public void Resume()
	{
		if (this.animationRoutine != null &&
		    this.animationRoutine.Paused)
		{
			this.animationRoutine.Unpause();
		}
	}
	
	public void Stop()
	{
		if (this.animationRoutine != null)
		{
			this.animationRoutine.Stop();
		}
	}

	public bool IsPlayingAnim ()
	{
		if (this.animationRoutine != null && this.animationRoutine.Running)
		{
			return true;
		}
		
		return false;
	}

	private void SetFrame(int frameIndex)
	{
		// Every frame is hidden first, so exactly one stays active whatever was shown before.
		for (int i=0; i<this.frames.Length; i++)
		{
			this.frames[i].gameObject.SetActive(false);
		}
		
		this.frames[frameIndex].gameObject.SetActive(true);
	}
	
	private void SetInitialFrame()
	{
		if (this.frames.Length > 0)
		{
			if (!this.playBackwards)
			{
				this.currentFrame = 0;
			}
			else
			{
				this.currentFrame = this.frames.Length - 1;
			}
		
			if (this.startRandomFrame)
			{
				// The integer Range excludes its upper bound, giving 0 to Length-1, and it
				// overrides the start chosen by direction.
				this.currentFrame = UnityEngine.Random.Range(0, this.frames.Length);
			}
		
			this.SetFrame(this.currentFrame);
		}
	}
	
	private IEnumerator Animate()
	{
		while (true)
		{
			this.SetFrame(this.currentFrame);
			
			if (!this.playBackwards)
			{
				this.currentFrame++;
				
				if (this.currentFrame >= this.frames.Length)
				{
					switch(this.wrapMode)
					{
					case WrapMode.Loop:
						this.currentFrame = 0;
						break;
					case WrapMode.PingPong:
						// After the increment the index equals Length, so subtracting 2 skips
						// repeating the end frame; with 4 frames the order is 0,1,2,3,2,1,0,1.
						this.currentFrame -= 2;
						this.playBackwards = true;
						break;
					default:
						// Modes other than Loop and PingPong call Stop after the last frame has
						// been shown.
						this.Stop();
						break;
					}
				}
			}
			else
			{
				this.currentFrame--;
				
				if (this.currentFrame < 0)
				{
					switch(this.wrapMode)
					{
					case WrapMode.Loop:
						this.currentFrame = this.frames.Length - 1;
						break;
					case WrapMode.PingPong:
						this.currentFrame += 2;
						this.playBackwards = false;
						break;
					default:
						this.Stop();
						break;
					}
				}
			}
			
			yield return new WaitForSeconds(this.secondsToWait);
		}
	}
	
	private int FrameCompare(MeshRenderer f1,
	                         MeshRenderer f2)
	{
		return string.Compare(f1.name, f2.name);
	}
}
