/*
 * Rotates a transform about z between two set angles, _off at value 0 and _on at value 1. For
 * example, _off 0, _on 90 and value 0.5 give 45 degrees.
 */
using UnityEngine;

namespace Abandoned.Puzzles.TA1000.Tbt12 {
  public class Tumbler : MonoBehaviour {
    Transform _transform;
    [SerializeField]
    float _on;
    [SerializeField] float _off;
    void Awake() {
      _transform = transform;
    }
    public void Set(float value) {
      _transform.localEulerAngles = new Vector3(
          0f, 0f, _off + (_on - _off) * value);
    }
  }
}
