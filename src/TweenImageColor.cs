/*
 * Animates the Image colour on this object from From to To over Duration seconds, interpolating
 * each channel by one shared Curve factor. Start caches the Image, but DoRun fetches it again.
 * With Method To the current colour is the start; with From it is the end. DoRun applies From at
 * once and starts the per-frame blend in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenImageColor : Tween
{
    public bool RunNow;
    public AnimationCurve Curve;
    public float Duration;
    public Color From, To;
    public TweenMethod Method;

    private float _startTime;
    private bool _isRunning;
    private Image _target;

    public Image Target
    {
        get
        {
            return _target;
        }
    }

    void Start()
    {
        _target = GetComponent<Image>();
    }

    void Update()
    {
        if (RunNow)
        {
            RunNow = false;
            DoRun();
        }

        if (_isRunning)
        {
            float t = (Time.time - _startTime) / Duration;

            // Clamping t to 1 makes the last frame land exactly on the curve's end value before
            // the tween stops. OnCompleted fires during that frame, before the final colour is
            // assigned.
            if (t > 1)
            {
                _isRunning = false;
                t = 1;

                if (OnCompleted != null)
                {
                    OnCompleted.Invoke();
                }
            }

            float factor = Curve.Evaluate(t);

            // Mathf.Lerp clamps its factor to 0 to 1, so a curve that overshoots cannot push a
            // channel past From or To.
            float a = Mathf.Lerp(From.a, To.a, factor);
            float r = Mathf.Lerp(From.r, To.r, factor);
            float g = Mathf.Lerp(From.g, To.g, factor);
            float b = Mathf.Lerp(From.b, To.b, factor);

            _target.color = new Color(r, g, b, a);
        }
    }

    public override void DoRun()
    {
        _target = GetComponent<Image>();
        _startTime = Time.time;
        if (Method == TweenMethod.To)
        {
            From = _target.color;
        }
        if (Method == TweenMethod.From)
        {
            To = _target.color;
        }
        _target.color = From;
        _isRunning = true;
    }
}
