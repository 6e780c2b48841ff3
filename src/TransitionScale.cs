/*
 * Grows or shrinks an object's localScale between two Vector3 sizes, easing each axis
 * independently through Easing.changeVector3. It shares the run model of the other transitions.
 * Start or start fill currentParam_, startTransition applies the delay, and Update advances t_ and
 * resolves the Once, Loop or PingPong end. The scale is written through the RectTransform fetched
 * in Awake.
 */
using UnityEngine;
using UnityEngine.Events;

public class TransitionScale : BaseTween
{
    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // INPUT

    public Vector3 from;
    public Vector3 to;
    public float delay;
    public float duration = 1f;
    public bool runOnStart = true;
    public bool oneTime = true;
    public TweenType type;
    public EaseType easing;
    public UnityEvent completeAction;
    public TransitionParams[] transitionParams;

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // CACHE

    bool isRunning_;
    RectTransform transform_;

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // PRIVATE

    float t_;
    int dir_ = 1;
    TransitionParams currentParam_;

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

    void Awake()
    {
        transform_ = transform.GetComponent<RectTransform>() ;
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

        // Each axis uses the same curve and clock: halfway through a Linear run from (1, 1, 1) to
        // (2, 2, 1) gives (1.5, 1.5, 1).
        transform_.localScale = Easing.changeVector3(from, to, t_, currentParam_.duration, currentParam_.easing);

        if ((dir_ == 1 && t_ >= currentParam_.duration) || (dir_ == -1 && t_ <= 0))
        {
            // Snaps to the exact target scale, since t_ overshoots by part of a frame.
            transform_.localScale = (dir_ == 1) ? to : from;

            switch (type)
            {
                case TweenType.Once:
                    isRunning_ = false;
                    completeAction.Invoke();
                    // Listeners fire once and are then cleared, so a new run needs them added
                    // again.
                    completeAction.RemoveAllListeners();
                    break;
                case TweenType.Loop:
                    // Loop jumps back to the start scale of the current direction.
                    t_ = dir_ == 1 ? 0 : currentParam_.duration;
                    transform_.localScale = (dir_ == 1) ? from : to;
                    completeAction.Invoke();
                    break;
                case TweenType.PingPong:
                    // PingPong keeps t_ at the end it reached and flips dir_, for example pulsing
                    // from 1 to 1.2 and back.
                    t_ = dir_ == 1 ? currentParam_.duration : 0;
                    dir_ *= -1;
                    completeAction.Invoke();
                    break;
            }
            // oneTime destroys the component at the first end reached, whatever the type.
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
        // A non-positive delay becomes 0 and the run starts now. A positive delay waits for Invoke
        // to call delayStart.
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
        // An index of -1, or any index at or past the array length, uses the inspector fields.
        // Otherwise that entry is used by reference.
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
        // Reverse starts the clock at duration so that Update counts down.
        t_ = forward ? 0 : currentParam_.duration;
        dir_ = forward ? 1 : -1;
        startTransition();
    }

    public void resetPositionToBegin()
    {
        transform_.localScale = from;
    }

    public void resetPositionToEnd()
    {
        transform_.localScale = to;
    }
}
