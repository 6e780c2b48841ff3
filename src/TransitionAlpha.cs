/*
 * Fades the alpha of whichever Image, SpriteRenderer, Text or CanvasGroup is on the same object
 * while keeping its other colour channels. A run is set up by Start (when runOnStart is set) or by
 * start, playForward or playReverse. These fill currentParam_, place the clock t_ and direction
 * dir_, and hand off to startTransition for the optional delay. Update then advances t_ each frame
 * and eases alpha between from and to. At either end it snaps to the exact endpoint and applies
 * the Once, Loop or PingPong rule.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TransitionAlpha : BaseTween
{
    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // INPUT

    public float from = 1f;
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

    bool isRunning_;
    Image image_;
    SpriteRenderer spRend_;
    Text text_;
    CanvasGroup canvasGroup_;

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // PRIVATE

    float t_;
    int dir_ = 1;
    Color temp_;
    TransitionParams currentParam_;

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

    private Color target
    {
        // Components are tried in a fixed order, and only the first one present is read or
        // written. With none of the first three, the cached CanvasGroup is used, and its alpha is
        // returned inside black, so only .a carries meaning.
        get
        {
            if (image_)
            {
                return image_.color;
            }
            else if (spRend_)
            {
                return spRend_.color;
            }
            else if (text_)
            {
                return text_.color;
            }
            else
            {
	            return new Color(0, 0, 0, canvasGroup_.alpha);
            }
        }

        set
        {
            if (image_)
                image_.color = value;
            else if (spRend_)
                spRend_.color = value;
            else if (text_)
                text_.color = value;
            else
                canvasGroup_.alpha = value.a;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

    private void Awake()
    {
        image_ = GetComponent<Image>();
        text_ = GetComponent<Text>();
        spRend_ = GetComponent<SpriteRenderer>();
        canvasGroup_ = GetComponent<CanvasGroup>();
    }

    private void Start()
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

    private void Update()
    {
        if (!isRunning_)
            return;

        t_ += Time.deltaTime * dir_;

        // Reading the current colour first keeps its RGB as set elsewhere; only alpha is replaced.
        temp_ = target;
        // In reverse, t_ falls from duration to 0, so the same curve is walked backward toward
        // from.
        temp_.a = Easing.changeValue(from, to, t_, currentParam_.duration, currentParam_.easing);
        target = temp_;

        // t_ usually overshoots the endpoint by part of a frame, which is why the value is snapped
        // next.
        if ((dir_ == 1 && t_ >= currentParam_.duration) || (dir_ == -1 && t_ <= 0))
        {
            temp_ = target;
            temp_.a = (dir_ == 1) ? to : from;
            target = temp_;

            switch (type)
            {
                case TweenType.Once:
                    isRunning_ = false;
                    // Listeners are removed after firing, so a later run will not fire handlers
                    // that were added before this one.
                    completeAction.Invoke();
                    completeAction.RemoveAllListeners();
                    break;
                case TweenType.Loop:
                    // Loop restarts from the same side: a forward run rewinds t_ to 0 and alpha to
                    // from, and a reverse run restarts at duration and to.
                    t_ = dir_ == 1 ? 0 : currentParam_.duration;
                    temp_ = target;
                    temp_.a = (dir_ == 1) ? from : to;
                    target = temp_;
                    completeAction.Invoke();

                    // With useDelayInLoop, each cycle waits currentParam_.delay again before
                    // resuming.
                    if (useDelayInLoop)
                    {
                        isRunning_ = false;
                        startTransition();
                    }
                    break;
                case TweenType.PingPong:
                    // PingPong keeps t_ at the endpoint and flips dir_. For example, with duration
                    // 1, from 1 and to 0, the object fades out over one second and then back in
                    // over the next.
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
            // oneTime removes the component at the first endpoint reached, whatever the type, so
            // Loop and PingPong then run a single leg.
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
        // A zero or negative delay is stored as 0 and the run starts on this frame. Otherwise
        // Update stays idle until Invoke calls delayStart by name after the delay.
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
        // Only -1 and indices at or past the array length fall back to the inspector fields. An
        // array entry is used by reference, so startTransition's delay clamp writes into it.
        if(trIndex == -1 || trIndex >= transitionParams.Length)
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
        // Reverse starts at the end of the clock so that Update counts down to 0.
        t_ = forward ? 0 : currentParam_.duration;
        dir_ = forward ? 1 : -1;
        startTransition();
    }

    public void resetAlphaToBegin()
    {
        temp_ = target;
        temp_.a = from;
        target = temp_;
    }

    public void resetAlphaToEnd()
    {
        temp_ = target;
        temp_.a = to;
        target = temp_;
    }
}
