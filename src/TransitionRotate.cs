/*
 * Spins an object about its Z axis between two angles in degrees, eased by the shared Easing
 * curves. It follows the same run model as the other transitions. Like TransitionAlpha, it has
 * useDelayInLoop to wait out the delay again between cycles. Because it writes eulerAngles as (0,
 * 0, angle), any X or Y rotation on the object is replaced every frame.
 */
using UnityEngine;
using UnityEngine.Events;

public class TransitionRotate : BaseTween
{
    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // INPUT

    public float from;
    public float to;
    public float delay;
    public float duration = 1f;
    public bool runOnStart = true;
    public bool oneTime = true;
    public bool useDelayInLoop;
    public TweenType type;
    public EaseType easing;
    public UnityEvent completeAction;
    public TransitionParams[] transitionParams;

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // CACHE

    Transform transform_;

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // PRIVATE

    bool isRunning_;
    float t_;
    int dir_ = 1;
    TransitionParams currentParam_;

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

    void Awake()
    {
        transform_ = transform;
    }

    void Start()
    {
        if (runOnStart)
        {
            currentParam_ = new TransitionParams();
            currentParam_.duration = duration;
            currentParam_.delay = delay;
            currentParam_.easing = easing;

            startTransition();
        }
    }

    void Update()
    {
        if (!isRunning_)
            return;

        t_ += Time.deltaTime * dir_;

        // The eased angle scales Vector3.forward, (0, 0, 1). With Linear easing, from 0, to 360
        // and duration 2, one second in gives a Z angle of 180.
        transform_.eulerAngles = Easing.changeValue(from, to, t_, currentParam_.duration, currentParam_.easing) * Vector3.forward;

        if ((dir_ == 1 && t_ >= currentParam_.duration) || (dir_ == -1 && t_ <= 0))
        {
            // Snaps to the exact end angle, since t_ overshoots by part of a frame.
            transform_.eulerAngles = (dir_ == 1) ? Vector3.forward * to : Vector3.forward * from;

            switch (type)
            {
                case TweenType.Once:
                    isRunning_ = false;
                    completeAction.Invoke();
                    completeAction.RemoveAllListeners();
                    break;
                case TweenType.Loop:
                    t_ = dir_ == 1 ? 0 : currentParam_.duration;
                    // Loop jumps back to the start angle of the current direction. With from 0 and
                    // to 360 the jump cannot be seen, because both angles give the same
                    // orientation.
                    transform_.eulerAngles = (dir_ == 1) ? Vector3.forward * from : Vector3.forward * to;
                    completeAction.Invoke();
                    // With useDelayInLoop, the run pauses and startTransition applies
                    // currentParam_.delay again before the next cycle.
                    if (useDelayInLoop) 
                    {
                        isRunning_ = false;
                        startTransition();
                    }
                    break;
                case TweenType.PingPong:
                    // PingPong holds t_ at the end it reached and flips dir_, so the object swings
                    // back.
                    t_ = dir_ == 1 ? currentParam_.duration : 0;
                    dir_ *= -1;
                    completeAction.Invoke();
                    if (useDelayInLoop) 
                    {
                        isRunning_ = false;
                        startTransition();
                    }
                    break;
            }
            // oneTime destroys the component at the first end reached, so Loop and PingPong then
            // stop after one leg.
            if (oneTime)
            {
                Destroy(this);
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

    void delayStart()
    {
        isRunning_ = true;
    }

    void startTransition()
    {
        // A non-positive delay becomes 0 and the run starts now. A positive delay leaves Update
        // idle until Invoke calls delayStart by name.
        if (currentParam_.delay <= 0)
        {
            currentParam_.delay = 0;
            isRunning_ = true;
        }
        else
        {
            isRunning_ = false;
            Invoke("delayStart", currentParam_.delay);
        }
    }

    public void playForward()
    {
        start(true);
    }

    public void playReverse()
    {
        start(false);
    }

    public void start(bool forward = true, int trIndex = -1)
    {
        // An index of -1, or any index at or past the array length, uses the inspector fields. A
        // valid index uses that entry itself.
        if (trIndex == -1 || trIndex >= transitionParams.Length)
        {
            currentParam_ = new TransitionParams();
            currentParam_.duration = duration;
            currentParam_.delay = delay;
            currentParam_.easing = easing;
        }
        else
        {
            currentParam_ = transitionParams[trIndex];
        }
        t_ = forward ? 0 : currentParam_.duration;
        dir_ = forward ? 1 : -1;
        startTransition();
    }

    /// <summary>
    /// Sets the Z rotation to from at once; the running state is left unchanged.
    /// </summary>
    public void resetAlphaToBegin()
    {
        transform_.eulerAngles = Vector3.forward * from;
    }

    public void resetAlphaToEnd()
    {
        transform_.eulerAngles = Vector3.forward * to;
    }
}
