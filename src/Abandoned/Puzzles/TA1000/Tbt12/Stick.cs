/*
 * Places an object on the line from _minimal to _maximal by a 0..1 value, keeping z at 0 and
 * ignoring the z of both ends.
 */
using UnityEngine;

namespace Abandoned.Puzzles.TA1000.Tbt12 {
  public class Stick : MonoBehaviour {
    Transform _transform;
    [SerializeField]
    Vector3 _minimal;
    [SerializeField] Vector3 _maximal;
    void Awake() {
      _transform = transform;
    }
    public void Set(float value) {
      // The value is not clamped, so values outside 0..1 land past the ends.
      _transform.localPosition = new Vector3(
          _minimal.x + (_maximal.x - _minimal.x) * value,
          _minimal.y + (_maximal.y - _minimal.y) * value, 0f);
    }
  }
}
