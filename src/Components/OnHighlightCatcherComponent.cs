/*
 * Turns an Animator's "Highlighted" and "Normal" bool parameters into UnityEvents by polling them
 * every frame and firing an event only when the state differs from the last one fired.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Components
{
    public class OnHighlightCatcherComponent : MonoBehaviour
    {
        public UnityEvent OnHighlightActions;
        public UnityEvent OnNormalActions;

        public GameObject Target;
        Animator _animator;

        string _lastAnimation = "none";
        bool _isHighlighted;

        // Use this for initialization
        void Start()
        {
            if (Target == null)
            {
                // Without an explicit Target, the component watches its own GameObject.
                Target = gameObject;
            }
            _animator = Target.GetComponent<Animator>();
            if (_animator == null)
            {
                // Removing itself keeps Update from reading a missing Animator.
                Destroy(this);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Highlighted is checked first, so it wins if both bools are set; with neither set,
            // nothing fires.
            if (_animator.GetBool("Highlighted"))
            {
                OnHighlight();
            }
            else if (_animator.GetBool("Normal"))
            {
                OnNormal();
            }
        }

        void OnHighlight()
        {
            // _lastAnimation starts as "none", so the first state seen always fires its event.
            if (_lastAnimation == "Highlighted")
            {
                return;
            }
            _lastAnimation = "Highlighted";
            if (OnHighlightActions != null)
            {
                OnHighlightActions.Invoke();
            }
        }

        void OnNormal()
        {
            if (_lastAnimation == "Normal")
            {
                return;
            }
            _lastAnimation = "Normal";
            if (OnNormalActions != null)
            {
                OnNormalActions.Invoke();
            }
        }
    }
}
