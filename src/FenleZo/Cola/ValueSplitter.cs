/*
 * Each physics step, sets the first n containers to 1 and the rest to 0, where n is how many of 1,
 * 2, 3… the source reaches. E.g. source 2.5 with four outputs gives 1, 1, 0, 0, and zero or below
 * clears all.
 */
using UnityEngine;

namespace FenleZo.Cola
{
    public class ValueSplitter : MonoBehaviour
    {
        public ValueContainer sourceValue;

        public ValueContainer[] splittedValues;

        void FixedUpdate()
        {
            SplitValue();
        }

        void SplitValue()
        {
            for (int i = 0; i < splittedValues.Length; i++)
            {
                if (sourceValue.value >= i + 1)
                {
                    splittedValues[i].value = 1;
                }
                else
                {
                    splittedValues[i].value = 0;
                }
            }
        }
    }
}
