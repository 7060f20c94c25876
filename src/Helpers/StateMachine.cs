/*
 * Runs a per-object state machine keyed by values of T. StateMachine<T> keeps the current key and
 * a dictionary that maps keys to StateActions objects, and forwards each Unity callback it
 * receives to the actions registered for the current key. A key with no registered actions is
 * simply ignored. Assigning a new CurrentState first calls ExitState on the old state's actions
 * and then EnterState on the new one's. AddStateAction must be called for a key before that state
 * can react to anything.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Base class whose virtual methods are all empty, so a state overrides only the callbacks it
    /// needs.
    /// </summary>
    public class StateActions
    {
        public virtual void OnDestroy() { }
        public virtual void FixedUpdate() { }
        public virtual void LateUpdate() { }
        public virtual void OnCollisionEnter(Collision obj) { }
        public virtual void OnCollisionExit(Collision obj) { }
        public virtual void OnCollisionStay(Collision obj) { }
        public virtual void OnGUI() { }
        public virtual void OnMouseDown() { }
        public virtual void OnMouseDrag() { }
        public virtual void OnMouseEnter() { }
        public virtual void OnMouseExit() { }
        public virtual void OnMouseOver() { }
        public virtual void OnMouseUp() { }
        public virtual void OnTriggerEnter(Collider other) { }
        public virtual void OnTriggerExit(Collider other) { }
        public virtual void OnTriggerStay(Collider other) { }
        public virtual void EnterState() { }
        public virtual void ExitState() { }
    }

    public class StateMachine<T> : MonoBehaviour
    {
        /// <summary>
        /// Unity serializes this field and writes it directly, so a value set in the Inspector
        /// skips the setter and no EnterState runs for it.
        /// </summary>
        [SerializeField]
        private T _currentState;
        public bool IsQuitting { get; set; }

        private readonly Dictionary<T, StateActions> _states = new Dictionary<T, StateActions>();

        /// <summary>
        /// Sets the flag that OnDestroy checks, so state OnDestroy handlers do not run during
        /// application shutdown.
        /// </summary>
        private void OnApplicationQuit()
        {
            this.IsQuitting = true;
        }

        public T CurrentState
        {
            get { return this._currentState; }
            set
            {
                // Assigning the same value does nothing. For a reference type T, the current state
                // must not be null, because Equals is called on it.
                if (!_currentState.Equals(value))
                {
                    // ExitState runs before the field changes, so it reaches the old state.
                    // EnterState runs after, so it reaches the new one. Example: going from Idle
                    // to Run calls Idle's ExitState, then Run's EnterState.
                    ExitState();
                    this._currentState = value;
                    EnterState();
                }
            }
        }


        public void AddStateAction(T stateName, StateActions stateActions)
        {
            // Dictionary.Add throws on a duplicate key, so each state can be registered only once.
            // Registering the current state does not call its EnterState.
            this._states.Add(stateName, stateActions);
        }

        void OnCollisionEnter(Collision collision)
        {
            // Every forwarding callback first checks the key, so an unregistered current state is
            // a silent no-op rather than a KeyNotFoundException.
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnCollisionEnter(collision);
        }
        void OnCollisionStay(Collision collision)
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnCollisionStay(collision);
        }
        void OnCollisionExit(Collision collision)
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnCollisionExit(collision);
        }
        void OnTriggerEnter(Collider other)
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnTriggerEnter(other);
        }
        void OnTriggerStay(Collider other)
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnTriggerStay(other);
        }
        void OnTriggerExit(Collider other)
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnTriggerExit(other);
        }
        void OnDestroy()
        {
            // While quitting, OnDestroy returns before any state handler runs.
            if (this.IsQuitting) return;
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnDestroy();
        }

        private void LateUpdate()
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].LateUpdate();
        }

        private void FixedUpdate()
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].FixedUpdate();
        }
        void OnMouseEnter()
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnMouseEnter();
        }
        void OnMouseUp()
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnMouseUp();
        }
        void OnMouseDown()
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnMouseDown();
        }
        void OnMouseOver()
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnMouseOver();
        }
        void OnMouseExit()
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnMouseExit();
        }
        void OnMouseDrag()
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnMouseDrag();
        }
        void OnGUI()
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].OnGUI();
        }

        /// <summary>
        /// These two helpers are private and are called only from the CurrentState setter.
        /// </summary>
        private void ExitState()
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].ExitState();
        }

        private void EnterState()
        {
            if (!this._states.ContainsKey(this.CurrentState)) return;
            this._states[this.CurrentState].EnterState();
        }
    }
}
