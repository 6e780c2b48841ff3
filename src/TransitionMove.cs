/*
 * Slides a RectTransform's anchoredPosition between two 2D points using the shared run model.
 * Start or start fill currentParam_ and place t_ and dir_, and startTransition waits out any
 * delay. Update then advances t_, eases both axes through Easing.changeVector2 and handles the
 * Once, Loop or PingPong end. RequireComponent makes Unity keep a RectTransform on the object, so
 * Awake can cache one.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class TransitionMove : BaseTween
{
    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // INPUT

    public Vector2 from;
    public Vector2 to;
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
    RectTransform rectTransform_;

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // PRIVATE

    float t_;
    int dir_ = 1;
    TransitionParams currentParam_;

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

    private void Awake()
    {
        rectTransform_ = GetComponent<RectTransform>();
    }

    private void Start()
    {
        if(runOnStart)
        {
            currentParam_ = new TransitionParams();
            currentParam_.duration = duration;
            currentParam_.delay = delay;
            currentParam_.easing = easing;

            startTransition();
        }
    }

    private void Update()
    {
        if (!isRunning_)
            return;

        t_ += Time.deltaTime * dir_;

        // Both axes share one clock and curve: halfway through a Linear move from (0, 0) to (100,
        // 50) sets (50, 25).
        rectTransform_.anchoredPosition = Easing.changeVector2(from, to, t_, currentParam_.duration, currentParam_.easing);

        if((dir_ == 1 && t_ >= currentParam_.duration) || (dir_ == -1 && t_ <= 0))
        {
            // Overshoot past the endpoint is corrected by snapping to to or from.
            rectTransform_.anchoredPosition = (dir_ == 1) ? to : from;

            switch (type)
            {
                case TweenType.Once:
                    isRunning_ = false;
                    // Only the Once branch swallows listener exceptions; the listeners are removed
                    // even if one throws.
                    try
                    {
						completeAction.Invoke();
					}
					catch(Exception)
					{
						//Do Nothing
					}
                    completeAction.RemoveAllListeners();
                    break;
                case TweenType.Loop:
                    // Loop restarts from the start side, jumping back to from when running forward
                    // or to when running in reverse.
                    t_ = dir_ == 1 ? 0 : currentParam_.duration;
                    rectTransform_.anchoredPosition = (dir_ == 1) ? from : to;
                    completeAction.Invoke();
                    break;
                case TweenType.PingPong:
                    // PingPong keeps the endpoint it reached and flips dir_, so the next leg eases
                    // back over the same duration.
                    t_ = dir_ == 1 ? currentParam_.duration : 0;
                    dir_ *= -1;
                    completeAction.Invoke();
                    break;
            }
            // With oneTime set, the component is destroyed at the first endpoint, whatever the
            // type.
            if(oneTime)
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
        // A non-positive delay is stored as 0 and the run starts at once. A positive delay leaves
        // Update idle until Invoke calls delayStart after that many seconds.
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
        // valid index uses that array entry by reference.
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
        // Reverse places the clock at duration so that Update counts down to 0.
        t_ = forward ? 0 : currentParam_.duration;
        dir_ = forward ? 1 : -1;
        startTransition();
    }

    /// <summary>
    /// Moves the element immediately and leaves any running transition going.
    /// </summary>
    public void resetPositionToBegin()
    {
        rectTransform_.anchoredPosition = from;
    }

    public void resetPositionToEnd()
    {
        rectTransform_.anchoredPosition = to;
    }
}
