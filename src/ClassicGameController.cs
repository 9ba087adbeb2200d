/*
 * Turns touches on two on-screen buttons into thrust for the left and right propellers in classic
 * mode. Awake finds the buttons by scene name if they are unassigned, gives each propeller this
 * controller and its side, collects every PropellerActivatedObject, and registers press, hold and
 * release handlers on both buttons. Press and hold handlers fire the matching propeller and emit
 * bubbles at it, and the first such input stops the buttons' tutorial pulsing. Release-type events
 * call the propeller's OnStop, and pause and resume hide and show both buttons. A separate timed
 * path turns the length of a press into a strength capped at 1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ClassicGameController : GameController
{
    public ClassicPropeller leftPropeller;
    public ClassicPropeller rightPropeller;
    public GUI3DItem leftButton;
    public GUI3DItem rightButton;
    ParticleEmitter classicBubblesEmitter;
    ParticleEmitter mainBubblesEmitter;
    /// <summary>
    /// Coroutine wrappers for the timed press path; while one is running, a press is still waiting
    /// to be turned into thrust.
    /// </summary>
    Task leftPropelerInputTimer;
    Task rightPropelerInputTimer;
    /// <summary>
    /// Level times (Time.timeSinceLevelLoad) when the current timed press began, which
    /// ActivatePropeler reads to measure how long the press lasted.
    /// </summary>
    float leftTime = 0;
    float rightTime = 0;
    /// <summary>
    /// Press length in seconds that gives full strength, and also the delay after which a timed
    /// press fires on its own.
    /// </summary>
    float maxInputTime = 0.1f;

    /// <summary>
    /// Set once the buttons' pulsing has been stopped, so StopButtonsPulse does its work only once.
    /// </summary>
    bool pulseStopped = false;

    /// <summary>
    /// Holds the objects found when Awake ran; objects created later are not in this list.
    /// </summary>
    protected List<PropellerActivatedObject> propelerObjects;

    public override void Awake()
    {
        base.Awake();
        // Falls back to scene objects by name when the inspector fields were left empty.
        if (!leftButton)
        {
            leftButton = GameObject.Find("ClasicButtonLeft").GetComponent<GUI3DItem>();
        }
        if (!rightButton)
        {
            rightButton = GameObject.Find("ClasicButtonRight").GetComponent<GUI3DItem>();
        }

        leftPropeller.SetGameController(this);
        rightPropeller.SetGameController(this);

        leftPropeller.SetPropellerPosition(ClassicPropeller.PropellerPosition.Left);
        rightPropeller.SetPropellerPosition(ClassicPropeller.PropellerPosition.Right);

        //Buscamos los objetos afectados por el empuje
        PropellerActivatedObject[] foundObjects = FindObjectsOfType(typeof(PropellerActivatedObject)) as PropellerActivatedObject[];

        propelerObjects = new List<PropellerActivatedObject>();

        for (int i = 0; i < foundObjects.Length; ++i)
        {
            propelerObjects.Add(foundObjects[i]);
        }

        // Down and Enter both count as a fresh press with a one-step Fire, so a finger sliding
        // onto the button acts like tapping it; Stationary and Move keep firing on every hold
        // event.
        leftButton.SetInputDownListener(LeftPropelerOnDown);
        leftButton.SetInputEnterListener(LeftPropelerOnDown);
        leftButton.SetInputStationaryListener(LeftPropelerDown);
        leftButton.SetInputMoveListener(LeftPropelerDown);
        rightButton.SetInputDownListener(RightPropelerOnDown);
        rightButton.SetInputEnterListener(RightPropelerOnDown);
        rightButton.SetInputStationaryListener(RightPropelerDown);
        rightButton.SetInputMoveListener(RightPropelerDown);
        // Up, Exit, Cancel and Click all stop the propeller, so lifting the finger or sliding off
        // the button ends the thrust.
        leftButton.SetInputUpListener(LeftPropelerUp);
        leftButton.SetInputExitListener(LeftPropelerUp);
        leftButton.SetInputCancelListener(LeftPropelerUp);
        leftButton.SetInputClickListener(LeftPropelerUp);
        rightButton.SetInputUpListener(RightPropelerUp);
        rightButton.SetInputExitListener(RightPropelerUp);
        rightButton.SetInputCancelListener(RightPropelerUp);
        rightButton.SetInputClickListener(RightPropelerUp);
    }

    public override void Start()
    {
        base.Start();
        // The emitters stay null when there is no ParticleController, and every emit path checks
        // mainBubblesEmitter before using it.
        if (ParticleController.currentParticleController)
        {
            classicBubblesEmitter = ParticleController.currentParticleController.GetEmitterInstance(ParticleController.EmitterType.ClassicBubbles);
            mainBubblesEmitter = ParticleController.currentParticleController.GetEmitterInstance(ParticleController.EmitterType.MainBubbles);
        }
    }

    public List<PropellerActivatedObject> GetPropelerObjects()
    {
        return propelerObjects;
    }

    public override void PauseGame()
    {
        base.PauseGame();
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);
    }

    public override void ResumeGame()
    {
        base.ResumeGame();
        leftButton.gameObject.SetActive(true);
        rightButton.gameObject.SetActive(true);
    }

    void InputOnLeftPropeler(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        if (paused)
        {
            return;
        }
        // A second press before the previous timer ends fires the earlier press at once, using its
        // own start time, before a new timer begins; input while paused is ignored.
        if (leftPropelerInputTimer != null && leftPropelerInputTimer.Running)
        {
            leftPropelerInputTimer.Stop();
            ActivatePropeler(leftPropeller, leftTime);
        }
        // The task records the press time and fires after maxInputTime unless a release or a new
        // press stops it first.
        leftPropelerInputTimer = new Task(LeftInputTimerTask(), true);
    }

    void InputOffLeftPropeler(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        if (paused)
        {
            return;
        }
        // A release while the timer is still running fires early with a strength below 1; once the
        // timer has finished, the release does nothing more.
        if (leftPropelerInputTimer != null && leftPropelerInputTimer.Running)
        {
            leftPropelerInputTimer.Stop();
            ActivatePropeler(leftPropeller, leftTime);
        }
    }

    void InputOnRightPropeler(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        if (paused)
        {
            return;
        }
        if (rightPropelerInputTimer != null && rightPropelerInputTimer.Running)
        {
            rightPropelerInputTimer.Stop();
            ActivatePropeler(rightPropeller, rightTime);
        }
        rightPropelerInputTimer = new Task(RightInputTimerTask(), true);
    }

    void InputOffRightPropeler(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        if (paused)
        {
            return;
        }
        if (rightPropelerInputTimer != null && rightPropelerInputTimer.Running)
        {
            rightPropelerInputTimer.Stop();
            ActivatePropeler(rightPropeller, rightTime);
        }
    }

    IEnumerator LeftInputTimerTask()
    {
        // The start time is stored before the wait so an early release can compute the held
        // fraction; reaching the end of the wait gives timeDiff of about maxInputTime, so strength
        // is 1.
        leftTime = Time.timeSinceLevelLoad;
        yield return new WaitForSeconds(maxInputTime);
        ActivatePropeler(leftPropeller, leftTime);
    }

    IEnumerator RightInputTimerTask()
    {
        rightTime = Time.timeSinceLevelLoad;
        yield return new WaitForSeconds(maxInputTime);
        ActivatePropeler(rightPropeller, rightTime);
    }

    void ActivatePropeler(ClassicPropeller propeller, float inputTime)
    {
        // Strength is the held fraction of maxInputTime, capped at 1. Example: released 0.05 s
        // after the press with maxInputTime 0.1 gives strength = 0.5; held 0.1 s or longer gives 1.
        float timeDiff = Time.timeSinceLevelLoad - inputTime;

        float strength = timeDiff / maxInputTime;

        // Only the top is clamped, because a wait that ends slightly late gives a ratio just above
        // 1.
        if (strength > 1.0f)
        {
            strength = 1.0f;
        }

        propeller.Fire(strength);

        if (mainBubblesEmitter)
        {
            // Bubbles are placed at the propeller's position and facing before each burst.
            mainBubblesEmitter.transform.position = propeller.transform.position;
            mainBubblesEmitter.transform.rotation = propeller.transform.rotation;
            mainBubblesEmitter.Emit();
        }
    }

    void LeftPropelerOnDown(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        // The first contact uses one fixed physics step as the Fire amount; later hold events use
        // the touch's own delta time.
        leftPropeller.Fire(Time.fixedDeltaTime);
        StopButtonsPulse();
        EmitBubbles(leftPropeller.transform.position, leftPropeller.transform.rotation);
    }

    void LeftPropelerDown(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        // Each hold event fires with touch.deltaTime, so the total thrust over a hold grows with
        // how long it lasts.
        leftPropeller.Fire(touch.deltaTime);
        StopButtonsPulse();
        EmitBubbles(leftPropeller.transform.position, leftPropeller.transform.rotation);
    }

    void RightPropelerOnDown(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        rightPropeller.Fire(Time.fixedDeltaTime);
        StopButtonsPulse();
        EmitBubbles(rightPropeller.transform.position, rightPropeller.transform.rotation);
    }

    void RightPropelerDown(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        rightPropeller.Fire(touch.deltaTime);
        StopButtonsPulse();
        EmitBubbles(rightPropeller.transform.position, rightPropeller.transform.rotation);
    }

    void LeftPropelerUp(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        leftPropeller.OnStop();
    }

    void RightPropelerUp(GUI3DItem item, ScreenInput touch, Vector3 touch3D)
    {
        rightPropeller.OnStop();
    }

    /// <summary>
    /// One shared emitter is moved to the given pose before each burst, so the left and right
    /// propellers reuse it.
    /// </summary>
    void EmitBubbles(Vector3 pos, Quaternion rot)
    {
        if (mainBubblesEmitter)
        {
            mainBubblesEmitter.transform.position = pos;
            mainBubblesEmitter.transform.rotation = rot;
            mainBubblesEmitter.Emit();
        }
    }

    void StopButtonsPulse()
    {
        if (pulseStopped)
        {
            return;
        }
        // A button without a PulsingControl gives null here, and StopPulseOnControl skips it.
        PulsingControl pcLeft = leftButton.GetComponent<PulsingControl>();
        PulsingControl pcRight = rightButton.GetComponent<PulsingControl>();
        StopPulseOnControl(pcLeft);
        StopPulseOnControl(pcRight);
        leftButton.SetFeedbackScale();
        rightButton.SetFeedbackScale();
        pulseStopped = true;
    }

    void StopPulseOnControl(PulsingControl pulsingControl)
    {
        if (pulsingControl)
        {
            pulsingControl.StopPulsing();
            // The TutorialFingerPress is taken from the same object as the PulsingControl.
            pulsingControl.GetComponent<TutorialFingerPress>().StopPulsing();
        }
    }
}
