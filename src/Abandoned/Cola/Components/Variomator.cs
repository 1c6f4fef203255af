/*
 * Counts changes of an AbstractValue's Value, compared once a frame, and plays them one at a time.
 * The first change fires the animator trigger and starts a stateDuration timer; when it expires,
 * OnStateComplete is invoked and, if more changes are queued, the next state starts at once. For
 * example, three changes during one 0.5 s state give three triggers and three completions over 1.5
 * s.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Abandoned.Cola.Components
{
    /// <summary>
    /// Follows a value: each change of it runs one change of state (the animator's trigger) lasting
    /// stateDuration, then invokes OnStateComplete. Changes during a running state wait their turn.
    /// </summary>
    public class Variomator : MonoBehaviour
    {
        [Header("Source")]
        public AbstractValue value;

        [Header("State")]
        public float stateDuration = 0.5f;
        public Animator animator;
        public string stateTrigger = "next";

        public UnityEvent OnStateComplete;

        private double lastValue;
        private int pendingStates;
        private float stateTime;

        void Start()
        {
            lastValue = value.Value;
        }

        void Update()
        {
            if (value.Value != lastValue)
            {
                lastValue = value.Value;
                pendingStates++;
                if (pendingStates == 1)
                {
                    StartState();
                }
            }

            if (pendingStates > 0)
            {
                stateTime += Time.deltaTime;
                if (stateTime >= stateDuration)
                {
                    pendingStates--;
                    if (pendingStates > 0)
                    {
                        StartState();
                    }
                    OnStateComplete.Invoke();
                }
            }
        }

        private void StartState()
        {
            // Any time past the end of the last state is dropped.
            stateTime = 0f;
            if (animator)
            {
                animator.SetTrigger(stateTrigger);
            }
        }
    }
}
