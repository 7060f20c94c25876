/*
 * Scales this transform's localScale from FromScale to ToScale over Duration seconds, each axis
 * following its own curve. DoRun applies Method and sets the start scale at once. Update blends
 * each frame until t passes 1, then fires OnCompleted once and stops.
 */
using UnityEngine;

public class TweenScale : Tween
{
    public bool RunNow;
    public Vector3 FromScale;
    public Vector3 ToScale;
    public AnimationCurve ScaleXCurve;
    public AnimationCurve ScaleYCurve;
    public AnimationCurve ScaleZCurve;
    public TweenMethod Method;
    public float Duration;

    private float _startTime;
    private bool _isRunning;
    private Transform _target;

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
            // Elapsed time comes from Time.time, so setting Time.timeScale to 0 freezes the tween
            // until time runs again.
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

            float factorX = ScaleXCurve.Evaluate(t);
            float factorY = ScaleYCurve.Evaluate(t);
            float factorZ = ScaleZCurve.Evaluate(t);

            // The blend is not clamped. Scaling from 1 to 2 with a curve value of 0.5 gives 1.5,
            // and a curve overshooting to 1.2 gives 2.2, so bouncy curves can go beyond ToScale.
            float currentScaleX = (FromScale.x * (1f - factorX)) + (ToScale.x * factorX);
            float currentScaleY = (FromScale.y * (1f - factorY)) + (ToScale.y * factorY);
            float currentScaleZ = (FromScale.z * (1f - factorZ)) + (ToScale.z * factorZ);

            _target.localScale = new Vector3(currentScaleX, currentScaleY, currentScaleZ);
        }
    }

    public override void DoRun()
    {
        _target = GetComponent<Transform>();
        _startTime = Time.time;
        if (Method == TweenMethod.To)
        {
            FromScale = _target.localScale;
        }
        if (Method == TweenMethod.From)
        {
            ToScale = _target.localScale;
        }
        _target.localScale = FromScale;
        _isRunning = true;
    }
}
