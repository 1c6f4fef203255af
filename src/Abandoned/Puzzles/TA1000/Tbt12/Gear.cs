/*
 * Sets a transform's local z rotation to an absolute angle in degrees and zeroes x and y; the
 * transform is cached in Awake.
 */
using UnityEngine;

namespace Abandoned.Puzzles.TA1000.Tbt12 {
  public class Gear : MonoBehaviour {
    Transform _transform;
    [SerializeField]
    public float Multiplier = 1f;
    void Awake() {
      _transform = transform;
    }
    public void Rotate(float value) {
      _transform.localEulerAngles = new Vector3(0f, 0f, value);
    }
  }
}
