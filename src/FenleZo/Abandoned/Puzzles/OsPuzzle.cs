/*
 * Charge-and-rotate puzzle. Three impulse sources, each usable once per shot, add to a signed
 * impulse shown on plus or minus indicators. SendImpulse puts that impulse into the container
 * chosen by currentContainer. Rotate turns the container ring by whole steps with an eased
 * animation. CheckPuzzle waits checkPuzzleDuration, then sets solvedValue to 1 only when every
 * container is full and empties them all otherwise. Rotation and checking each block input under
 * their own key until their timer runs out in Update.
 */
using Abandoned.Cola;
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;

namespace FenleZo.Abandoned.Puzzles
{
    public class OsPuzzle : MonoBehaviour
    {   
        [Header("General")]
        public AbstractValue solvedValue;
        public AbstractValue checkingPuzzle;
        private float currentCheckPuzzleDuration = 0;
        public float checkPuzzleDuration = 1f;

        [Header("Impulse")]
        public int impulse;
        public GameObject[] indicatorsPlus;
        public GameObject[] indicatorsMinus;
        private bool isLeftImpulseAdded = false;
        private bool isRightImpulseAdded = false;
        private bool isBottomImpulseAdded = false;

        [Header("Containers")]
        public GameObject containersHolder;
        public OsPuzzleContainer[] containers;
        public int currentContainer = 0;
        public AnimationCurve rotateEasing;
        public float rotateDuration = 1f;
        /// <summary>
        /// Degrees per container step: with six containers, each step is 60.
        /// </summary>
        private float RotateAngle {
            get {
                return 360f / containers.Length;
            }
        }
        private float fromRotateAngle;
        private float toRotateAngle;
        private float currentRotateDuration = 0f;
        private int nextContainer;

        private void Start() {

        }

        private void Update()
        {
            RotateTick();
            CheckPuzzleTick();
        }

        public void CheckPuzzle()
        {
            BlockInputManager.Instance.AddBlock("OsPuzzle CheckPuzzle");
            // checkingPuzzle stays 1 until CheckPuzzleFinish resets it after the delay.
            checkingPuzzle.Value = 1;
            currentCheckPuzzleDuration = checkPuzzleDuration;
        }
        
        private void CheckPuzzleFinish()
        {
            // Every container must be full; a single one short makes this a failed check.
            bool isSolved = true;
            for (int i = 0; i < containers.Length; i++)
            {
                if (!containers[i].IsFilled)
                {
                    isSolved = false;
                }
            }
            solvedValue.Value = isSolved ? 1 : 0;
            if (!isSolved)
            {
                for (int i = 0; i < containers.Length; i++)
                {
                    containers[i].Flush();
                }
            }
            checkingPuzzle.Value = 0;
            BlockInputManager.Instance.RemoveBlock("OsPuzzle CheckPuzzle");
        }

        private void CheckPuzzleTick()
        {
            // Counts down only while a check is pending; zero means idle.
            if(currentCheckPuzzleDuration > 0) {
                currentCheckPuzzleDuration -= Time.deltaTime;
                if(currentCheckPuzzleDuration <= 0) {
                    CheckPuzzleFinish();
                }
            }
        }

        public void SendImpulse()
        {
            // The container takes the summed impulse as its new charge, then the impulse and the
            // used sources are cleared.
            containers[currentContainer].Charge(impulse);
            FlushImpulse();
        }

        private void FlushImpulse()
        {
            isLeftImpulseAdded = isRightImpulseAdded = isBottomImpulseAdded = false;
            impulse = 0;            
            RedrawImpulse();
        }

        public void AddImpulseLeft(int addImpulse)
        {
            // Each source adds once per shot; a repeat is ignored until SendImpulse.
            if (isLeftImpulseAdded)
            {
                return;
            }
            isLeftImpulseAdded = true;
            AddImpulse(addImpulse);
        }

        public void AddImpulseRight(int addImpulse)
        {
            if (isRightImpulseAdded)
            {
                return;
            }
            isRightImpulseAdded = true;
            AddImpulse(addImpulse);
        }

        public void AddImpulseBottom(int addImpulse)
        {
            if (isBottomImpulseAdded)
            {
                return;
            }
            isBottomImpulseAdded = true;
            AddImpulse(addImpulse);
        }

        private void AddImpulse(int addImpulse)
        {
            impulse += addImpulse;
            RedrawImpulse();
        }

        private void RedrawImpulse()
        {
            for (int i = 0; i < indicatorsMinus.Length; i++)
            {
                indicatorsMinus[i].SetActive(false);
            }
            for (int i = 0; i < indicatorsPlus.Length; i++)
            {
                indicatorsPlus[i].SetActive(false);
            }
            // A positive impulse lights that many plus lamps, a negative one lights minus lamps by
            // its magnitude, and zero lights none. The magnitude must not exceed the matching
            // array's length.
            if (impulse > 0)
            {
                for (int i = 0; i < impulse; i++)
                {
                    indicatorsPlus[i].SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < Mathf.Abs(impulse); i++)
                {
                    indicatorsMinus[i].SetActive(true);
                }
            }
        }

        public void Rotate(int delta)
        {
            BlockInputManager.Instance.AddBlock("OsPuzzle Rotate");
            currentRotateDuration = rotateDuration;
            // Angles come from unwrapped indices, so with six containers a delta of -1 from
            // container 0 turns from 0 to -60 degrees, the short way round.
            nextContainer = currentContainer + delta;
            fromRotateAngle = currentContainer * RotateAngle;
            toRotateAngle = nextContainer * RotateAngle;
        }

        private void RotateFinish() {
            currentContainer = nextContainer;
            // Wraps the index: with six containers, -1 becomes 5 and 6 becomes 0.
            if(currentContainer < 0) {
                currentContainer = containers.Length - 1;
            }
            currentContainer %= containers.Length;
            BlockInputManager.Instance.RemoveBlock("OsPuzzle Rotate");
        }

        private void RotateTick()
        {
            if (currentRotateDuration > 0)
            {
                currentRotateDuration -= Time.deltaTime;

                // Progress runs from 0 at the start to 1 when the timer runs out and is passed
                // through the easing curve.
                containersHolder.transform.rotation = Quaternion.Euler(
                    0f,
                    0f,
                    Mathf.Lerp(
                        fromRotateAngle,
                        toRotateAngle,
                        rotateEasing.Evaluate(1f - currentRotateDuration / rotateDuration)
                    )
                );

                if (currentRotateDuration <= 0)
                {
                    RotateFinish();
                }
            }
        }
    }
}
