/*
 * Each physics step, writes value to target while condition holds; otherwise, if bothSideSetter is
 * on, it writes the opposite. A missing condition or target makes the step do nothing.
 */
using UnityEngine;

namespace FenleZo.Cola
{
    public class ValueSetter : MonoBehaviour
    {
        public global::Abandoned.Cola.AbstractValue condition;
        public bool invertCondition;
        public global::Abandoned.Cola.AbstractValue target;
        public int value;

        [Tooltip("Set target to value when condition is valid and vise versa")]
        public bool bothSideSetter = true;

        public bool isConditionTrue
        {
            get
            {
                // invertCondition makes a zero condition count as true.
                return invertCondition ? condition.Value == 0 : condition.Value != 0;
            }
        }

        void FixedUpdate()
        {
            if (!condition)
            {
                return;
            }

            if (!target)
            {
                return;
            }

            if (isConditionTrue)
            {
                target.Value = value;
            }
            else if(bothSideSetter)
            {
                // The opposite is 0 only when value is 1; any other value, e.g. 0 or 5, gives 1.
                target.Value = (value == 1) ? 0 : 1;
            }
        }
    }
}
