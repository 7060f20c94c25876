using System;
using UnityEngine;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// A one-shot animation added at run time: after Delay seconds it calls OnStart, then
    /// OnProgress every frame with the progress from 0 to 1 over Duration seconds, then OnFinish,
    /// and removes itself. The callbacks are set just after AddComponent, before the first frame.
    /// </summary>
    public class Anim : MonoBehaviour
    {
        public float Duration = 1f;
        public float Delay;

        public Action OnStart;
        public Action<float> OnProgress;
        public Action OnFinish;

        private float _elapsed;
        private bool _started;

        private void Update()
        {
            _elapsed += Time.deltaTime;
            if (_elapsed < Delay)
            {
                return;
            }

            if (!_started)
            {
                _started = true;
                OnStart?.Invoke();
            }

            var progress = Duration > 0f ? Mathf.Clamp01((_elapsed - Delay) / Duration) : 1f;
            OnProgress?.Invoke(progress);

            if (progress >= 1f)
            {
                OnFinish?.Invoke();
                Destroy(this);
            }
        }
    }
}
