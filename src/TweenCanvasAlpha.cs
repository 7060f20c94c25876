/*
 * Fades the CanvasGroup on this object from FromAlpha to ToAlpha over Duration seconds, shaped by
 * AlphaCurve. DoRun starts it, from code or by ticking RunNow. With Method To, the current alpha
 * becomes the start; with From, it becomes the end. Update blends each frame and raises
 * OnCompleted once when time runs out.
 */
using UnityEngine;

public class TweenCanvasAlpha : Tween
{
    public bool RunNow;
    public float FromAlpha;
    public float ToAlpha;
    public AnimationCurve AlphaCurve;
    public TweenMethod Method;
    public float Duration;

    private float _startTime;
    private bool _isRunning;
    private CanvasGroup _target;

    void Start()
    {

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

            if (t > 1)
            {
                _isRunning = false;
                t = 1;

                if (OnCompleted != null)
                {
                    OnCompleted.Invoke();
                }
            }

            float factorAlpha = AlphaCurve.Evaluate(t);
            // A curve value of 0 gives FromAlpha and 1 gives ToAlpha. For example, fading from 0
            // to 1 with factor 0.25 gives alpha 0.25.
            float currentAlpha = (FromAlpha * (1f - factorAlpha)) + (ToAlpha * factorAlpha);
            _target.alpha = currentAlpha;
        }
    }

    public override void DoRun()
    {
        _target = GetComponent<CanvasGroup>();
        _startTime = Time.time;
        if (Method == TweenMethod.To)
        {
            FromAlpha = _target.alpha;
        }
        if (Method == TweenMethod.From)
        {
            ToAlpha = _target.alpha;
        }
        _target.alpha = FromAlpha;
        _isRunning = true;
    }
}
