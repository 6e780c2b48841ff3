/*
 * Eases the full RGBA colour of an Image, SpriteRenderer or Text on the same object from one Color
 * to another. It follows the same run model as the other transitions. Start or start set
 * currentParam_, t_ and dir_, startTransition applies the delay, and Update advances t_ and
 * resolves the Once, Loop or PingPong end. There is no useDelayInLoop and no playForward or
 * playReverse here, so reverse runs go through start(false).
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TransitionColor : BaseTween
{
    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // INPUT

    public Color from = Color.white;
    public Color to = Color.white;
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
    Image image_;
    SpriteRenderer spRend_;
    Text text_;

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
        get
        {
            // Image wins over SpriteRenderer, which wins over Text. The last branch uses text_
            // whenever neither of the others is present.
            if (image_)
            {
                return image_.color;
            }
            else if (spRend_)
            {
                return spRend_.color;
            }
            else
            {
                return text_.color;
            }
        }

        set
        {
            if (image_)
                image_.color = value;
            else if (spRend_)
                spRend_.color = value;
            else
                text_.color = value;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

    private void Awake()
    {
        image_ = GetComponent<Image>();
        spRend_ = GetComponent<SpriteRenderer>();
        text_ = GetComponent<Text>();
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

        // Every channel is computed from from and to, so temp_ needs no prior read of the target.
        // All four channels share one curve and clock: halfway through a Linear run from white to
        // black gives grey (0.5, 0.5, 0.5, 1).
        temp_.r = Easing.changeValue(from.r, to.r, t_, currentParam_.duration, currentParam_.easing);
        temp_.g = Easing.changeValue(from.g, to.g, t_, currentParam_.duration, currentParam_.easing);
        temp_.b = Easing.changeValue(from.b, to.b, t_, currentParam_.duration, currentParam_.easing);
        temp_.a = Easing.changeValue(from.a, to.a, t_, currentParam_.duration, currentParam_.easing);

        target = temp_;

        if ((dir_ == 1 && t_ >= currentParam_.duration) || (dir_ == -1 && t_ <= 0))
        {
            // Snaps to the exact endpoint colour, because t_ can overshoot the ends.
            target = (dir_ == 1) ? to : from;

            switch (type)
            {
                case TweenType.Once:
                    isRunning_ = false;
                    completeAction.Invoke();
                    // Listeners are cleared after the single fire, so handlers must be added again
                    // before the next run if they should fire again.
                    completeAction.RemoveAllListeners();
                    break;
                case TweenType.Loop:
                    // Loop rewinds to the start side of the current direction and shows that
                    // colour at once, so each cycle jumps back.
                    t_ = dir_ == 1 ? 0 : currentParam_.duration;
                    target = (dir_ == 1) ? from : to;
                    completeAction.Invoke();
                    break;
                case TweenType.PingPong:
                    // PingPong holds t_ at the end it reached and reverses dir_, so the next frame
                    // steps back toward the other colour.
                    t_ = dir_ == 1 ? currentParam_.duration : 0;
                    dir_ *= -1;
                    completeAction.Invoke();
                    break;
            }
            // When oneTime is set, destroying the component here ends Loop and PingPong after one
            // leg.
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
        // A delay of zero or less starts the run immediately. A positive delay leaves Update idle
        // until Invoke calls delayStart.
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

    public void start(bool forward = true, int trIndex = -1)
    {
        // An index of -1 or one past the end rebuilds the parameters from the inspector fields. A
        // valid index shares the array entry itself.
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
    /// Applies the colour immediately without touching the running state.
    /// </summary>
    public void resetColorToBegining()
    {
        target = from;
    }

    public void resetColorToEnd()
    {
        target = to;
    }
}
