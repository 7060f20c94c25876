/*
 * Moves this RectTransform's anchoredPosition3D from FromPosition to ToPosition over Duration
 * seconds, each axis following its own curve. DoRun applies Method like the other tweens. When
 * SetParentPixelPerfect is on, DoRun also turns off pixelPerfect on the nearest Canvas found from
 * this object upward, and sets overridePixelPerfect on every Canvas at or below this object. When
 * the run ends, Update puts back the remembered parent setting and clears the child overrides.
 */
using UnityEngine;

public class TweenRectTransform : Tween
{
    public bool RunNow;
    public Vector3 FromPosition;
    public Vector3 ToPosition;
    public AnimationCurve PosXCurve;
    public AnimationCurve PosYCurve;
    public AnimationCurve PosZCurve;
    public TweenMethod Method;
    public float Duration;
    public bool SetParentPixelPerfect = true;

    private float _startTime;
    private bool _isRunning;
    private RectTransform _target;
    private Canvas[] _currentChilds;
    /// <summary>
    /// Holds the parent Canvas's pixelPerfect value as captured by DoRun, and is written back when
    /// the run completes.
    /// </summary>
    private bool _parentTransformInitialPixelPerfectValue;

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

                // The parent is looked up again here rather than cached, and restoring happens
                // after OnCompleted, so a handler still sees pixelPerfect off.
                if (SetParentPixelPerfect)
                {
                    Canvas parent = GetComponentInParent<Canvas>();
                    if (parent != null)
                    {
                        parent.pixelPerfect = _parentTransformInitialPixelPerfectValue;
                    }
                    foreach (Canvas child in _currentChilds)
                    {
                        child.overridePixelPerfect = false;
                    }
                }
            }

            float factorX = PosXCurve.Evaluate(t);
            float factorY = PosYCurve.Evaluate(t);
            float factorZ = PosZCurve.Evaluate(t);

            // The blend is not clamped. From x 0 to x 100 with factor 0.3 gives 30, and a curve
            // reaching 1.2 gives 120, past ToPosition.
            float currentPosX = (FromPosition.x * (1f - factorX)) + (ToPosition.x * factorX);
            float currentPosY = (FromPosition.y * (1f - factorY)) + (ToPosition.y * factorY);
            float currentPosZ = (FromPosition.z * (1f - factorZ)) + (ToPosition.z * factorZ);

            _target.anchoredPosition3D = new Vector3(currentPosX, currentPosY, currentPosZ);
            // On every running frame, the final one included, each cached Canvas is set back to
            // overridePixelPerfect false, toggling enabled around the change as DoRun does.
            if (SetParentPixelPerfect)
            {
                foreach (Canvas child in _currentChilds)
                {
                    child.enabled = false;
                    child.overridePixelPerfect = false;
                    child.enabled = true;
                }
            }
        }
    }

    public override void DoRun()
    {
        _target = GetComponent<RectTransform>();
        _startTime = Time.time;
        if (Method == TweenMethod.To)
        {
            FromPosition = _target.anchoredPosition3D;
        }
        if (Method == TweenMethod.From)
        {
            ToPosition = _target.anchoredPosition3D;
        }
        _target.anchoredPosition3D = FromPosition;
        if (SetParentPixelPerfect)
        {
            // GetComponentInParent starts at this object. So a Canvas on this object itself is
            // treated as the parent, and it also appears in _currentChilds.
            Canvas parent = GetComponentInParent<Canvas>();
            if (parent != null)
            {
                // The setting is recorded only when no run is in progress. Restarting mid-run
                // would otherwise capture the false set by the earlier run and restore that at the
                // end.
                if (!_isRunning)
                {
                    _parentTransformInitialPixelPerfectValue = parent.pixelPerfect;
                }
                parent.pixelPerfect = false;
            }

            _currentChilds = GetComponentsInChildren<Canvas>();
            if (_currentChilds == null)
            {
                _currentChilds = new Canvas[0];
            }

            foreach (Canvas child in _currentChilds)
            {
                child.enabled = false;
                child.overridePixelPerfect = true;
                child.enabled = true;
            }
        }
        _isRunning = true;
    }
}
