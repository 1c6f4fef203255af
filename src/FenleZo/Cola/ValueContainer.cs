/*
 * Stores a double that other components read or set through Value.
 */
using UnityEngine;

namespace FenleZo.Cola
{
    public class ValueContainer : global::Abandoned.Cola.AbstractValue
    {
        public double value;

        [Header("Value cycle params")]
        public bool cycleValue = false;

        public double minValue = 0;
        public double maxValue;

        public override double Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// With cycleValue, leaving the range jumps to the opposite bound rather than wrapping by
        /// the overshoot. With 0 to 3, both 3 + 1 and 3 + 2 give 0, and 0 - 1 gives 3. Without
        /// cycleValue the value is unbounded.
        /// </summary>
        public void AddValue(int delta)
        {
            value += delta;

            if (cycleValue)
            {
                if (value < minValue)
                {
                    value = maxValue;
                }

                if (value > maxValue)
                {
                    value = minValue;
                }
            }
        }
    }
}
