/*
 * A sliding line segment in a chained path puzzle whose Value is its output for the next line. It
 * moves one slot left or right between minPosition and maxPosition with an eased animation, and it
 * stores its slot in restoreValue so it returns there on Start. The sum of its slot and the
 * previous line's Value picks the child path whose lineIn equals that sum. That child is shown and
 * Value becomes its lineOut minus the slot, while during a move Value is -100.
 */
using System.Collections.Generic;
using FenleZo.Cola;
using UnityEngine;
using Abandoned.Cola;

namespace FenleZo.Abandoned.Puzzles
{
    public class Tmp05PuzzleLine : AbstractValue
    {
        public int minPosition = -2;
        public int maxPosition = 2;
        [Header("Animation")]
        public float positionWidth = 100f;
        public float changeDuration = 0.5f;
        [Header("General")]
        public int currentPosition = 0;
        public AbstractValue restoreValue;
        public AnimationCurve changeEasing;

        // Устанавливаем условие для стартового блока
        [Header("Condition")]
        public AbstractValue prevLine;
        /// <summary>
        /// Starts far from any real value so the first Update runs the condition check.
        /// </summary>
        private double lastPrevLine = -1000;
        public double value = 0;

        private float currentChangeDuration = 0;
        private float fromX;
        private float toX;

        private Dictionary<int, Tmp05PuzzleLineActive> activeLines;

        public override double Value
        {
            get
            {
                return value;
            }
            // Writes are ignored; Value only changes through the active child path.
            set
            {
                // no setter
            }
        }

        private void Start()
        {
            activeLines = new Dictionary<int, Tmp05PuzzleLineActive>();
            foreach (Transform child in transform)
            {
                Tmp05PuzzleLineActive childActive = child.GetComponent<Tmp05PuzzleLineActive>();
                if (childActive)
                {
                    // Keyed by lineIn, so two children with the same lineIn make Add throw.
                    activeLines.Add(childActive.lineIn, childActive);
                }
            }

            OnStart();
        }

        private void OnStart()
        {
            currentPosition = (int)restoreValue.Value;
            Vector3 pos = transform.localPosition;
            pos.x = positionWidth * currentPosition;
            transform.localPosition = pos;
            UpdateActiveLine();
        }

        private void Update()
        {
            ChangeTick();
            PrevChangeTick();
        }

        public void Left()
        {
            if (currentPosition <= minPosition)
            {
                return;
            }
            if (currentChangeDuration > 0)
            {
                return;
            }
            // The slot is saved before the animation starts, and the path stays hidden until
            // ChangeTick finishes.
            currentPosition--;
            restoreValue.Value = currentPosition;
            fromX = transform.localPosition.x;
            toX = currentPosition * positionWidth;
            currentChangeDuration = changeDuration;
            FlushActiveLine();
        }

        public void Right()
        {
            if (currentPosition >= maxPosition)
            {
                return;
            }
            if (currentChangeDuration > 0)
            {
                return;
            }

            currentPosition++;
            restoreValue.Value = currentPosition;
            fromX = transform.localPosition.x;
            toX = currentPosition * positionWidth;
            currentChangeDuration = changeDuration;
            FlushActiveLine();
        }

        private void ChangeTick()
        {
            if (currentChangeDuration > 0)
            {
                currentChangeDuration -= Time.deltaTime;
                // Clamping to exactly 0 lets the last frame land on toX and pass the equality test
                // below.
                if (currentChangeDuration < 0)
                {
                    currentChangeDuration = 0;
                }
                Vector3 pos = transform.localPosition;
                pos.x = Mathf.Lerp(fromX, toX, changeEasing.Evaluate(1f - currentChangeDuration / changeDuration));
                transform.localPosition = pos;
                if (currentChangeDuration == 0)
                {
                    UpdateActiveLine();
                }
            }
        }

        private void UpdateActiveLine()
        {
            // Example: slot 1 after a previous Value of 0 looks up lineIn 1, and a child with
            // lineOut 2 gives this line a Value of 1.
            int currentCondition = currentPosition + (int)prevLine.Value;
            if (activeLines.ContainsKey(currentCondition))
            {
                activeLines[currentCondition].gameObject.SetActive(true);
                value = activeLines[currentCondition].lineOut - currentPosition;
            }
        }

        private void FlushActiveLine()
        {
            foreach(Tmp05PuzzleLineActive line in activeLines.Values) {
                line.gameObject.SetActive(false);
            }
            value = -100;
        }

        private void PrevChangeTick()
        {
            // Polled each frame; any upstream change hides the path and recomputes it from the
            // current slot.
            if (prevLine.Value != lastPrevLine)
            {
                FlushActiveLine();
                UpdateActiveLine();
                lastPrevLine = prevLine.Value;
            }
        }
    }
}
