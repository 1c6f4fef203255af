/*
 * A charge cell with a row of lamps: Charge sets how many are lit, the cell counts as filled when
 * all are lit, and Flush empties it.
 */
using Abandoned.Cola;
using UnityEngine;

namespace FenleZo.Abandoned.Puzzles
{
    public class OsPuzzleContainer : MonoBehaviour
    {
        [Header("General")]
        public GameObject[] indicators;
        public bool IsFilled
        {
            get
            {
                return chargeValue == indicators.Length;
            }
        }

        public int chargeValue = 0;

        private void Start()
        {
            FlushIndicators();
        }

        private void FlushIndicators()
        {
            for (int i = 0; i < indicators.Length; i++)
            {
                indicators[i].SetActive(false);
            }
        }

        public void Charge(int newChargeValue)
        {
            // The charge is replaced, not added, and only values from 1 to the lamp count are
            // accepted; with three lamps, Charge(0) or Charge(4) keeps the old charge.
            if (newChargeValue > 0 && newChargeValue <= indicators.Length)
            {
                chargeValue = newChargeValue;
            }
            RedrawIndicators();
        }

        private void RedrawIndicators()
        {
            FlushIndicators();
            for (int i = 0; i < chargeValue; i++)
            {
                indicators[i].SetActive(true);
            }
        }

        public void Flush()
        {
            chargeValue = 0;
            RedrawIndicators();
        }
    }
}
