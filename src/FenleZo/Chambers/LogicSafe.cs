/*
 * Checks a dial safe combination. Each completed Variomator step advances the dial position modulo
 * 8. Once the dial has stayed still for waitDelay seconds, Update calls CheckValue to compare the
 * position with the next combination entry. After the last entry the safe either unlocks by
 * setting solvedValue to 1, or spins itself back to position 0 while input is blocked.
 */
using Abandoned.Audio;
using FenleZo.Abandoned.Model.Managers;
using Abandoned.Cola.Components;
using UnityEngine;

namespace FenleZo.Chambers
{
    public class LogicSafe : MonoBehaviour
    {
        [Header("Logic")]
        public int currentPosition;
        public int[] combination;

        [Header("Objects")]
        public Variomator safeVariomator;
        public Animator fixateAnimator;
        public Cola.ValueContainer solvedValue;
        public global::Abandoned.Cola.Button turnButton;

        [Header("SFX")]
        public AudioClip audioClick;
        public AudioClip audioReset;
        public AudioClip audioUnlock;

        private int currentPositionIndex;

        private const float waitDelay = 1f;
        /// <summary>
        /// Reset to 0 on every step, so a check happens only after a full second with no further
        /// step.
        /// </summary>
        private float currectDelay;
        private bool waiting;

        private bool safeCombinationFailed;
        private bool isReseting;
        private int resetCount;

        void Start()
        {
            safeVariomator.OnStateComplete.AddListener(SafeStateChanged);
        }

        void Update()
        {
            if (waiting)
            {
                currectDelay += Time.deltaTime;
                if (currectDelay >= waitDelay)
                {
                    waiting = false;
                    CheckValue();
                }
            }
        }

        private void SafeStateChanged()
        {
            // During a reset each completed step counts down and triggers the next turn until the
            // count reaches zero, then input is unblocked. Positions are not counted while
            // resetting.
            if (isReseting)
            {
                resetCount--;
                if (resetCount > 0)
                {
                    turnButton.Interact();
                }
                else
                {
                    isReseting = false;
                    Singleton<BlockInputManager>.Instance.RemoveBlock(gameObject.name);
                }
                return;
            }

            waiting = true;
            currectDelay = 0f;
            currentPosition++;
            currentPosition %= 8;
        }

        private void CheckValue()
        {
            AudioManager.Play(audioClick);
            fixateAnimator.SetTrigger("fixate");
            // A mismatch is only recorded here; it is acted on once every entry has been entered.
            if (currentPosition != combination[currentPositionIndex])
            {
                safeCombinationFailed = true;
            }
            currentPositionIndex++;
            if (currentPositionIndex > combination.Length - 1)
            {
                if (safeCombinationFailed)
                {
                    SafeReset();
                    return;
                }
                SafeSolved();
            }
        }

        private void SafeReset()
        {
            AudioManager.Play(audioReset);
            Singleton<BlockInputManager>.Instance.AddBlock(gameObject.name);
            isReseting = true;
            // E.g. failing at position 3 gives 13 steps, which from 3 end at 16 mod 8 = 0,
            // matching currentPosition being set to 0 after one extra full turn.
            resetCount = 8 - currentPosition + 8;
            currentPositionIndex = 0;
            currentPosition = 0;
            safeCombinationFailed = false;
            turnButton.Interact();
        }

        private void SafeSolved()
        {
            AudioManager.Play(audioUnlock);
            solvedValue.value = 1;
        }
    }
}
