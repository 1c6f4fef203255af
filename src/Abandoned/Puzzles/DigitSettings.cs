/*
 * Asset holding the digit sprites that DigitDisplay picks from by value modulo the array length.
 */
using UnityEngine;

namespace Abandoned.Puzzles {
  [CreateAssetMenu(menuName = "Abandoned/Digit Settings",
      fileName = "DigitsSettings")]
  public class DigitSettings : ScriptableObject {
    public Sprite[] Numbers;
  }
}
