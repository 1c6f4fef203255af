/*
 * Moves and scales a spring-loaded gear from a 0..1 value: the spring's y scale goes from
 * _minimalScale to 0.9 and the gear's x offset from _minimalOffset to _maximalOffset.
 */
using UnityEngine;

namespace Abandoned.Puzzles.TA1000.Tbt12 {
  public class GearWithSpring : MonoBehaviour {
    [SerializeField]
    Transform _spring;
    [SerializeField] Transform _gear;
    [SerializeField]
    float _minimalScale = 0.65f;
    [SerializeField] float _minimalOffset = -3;
    [SerializeField] float _maximalOffset = -2.2f;
    public void Squize(float value) {
      // With the defaults, value 0.5 gives y scale 0.775 and x offset -2.6.
      _spring.localScale = new Vector3(
          1f, _minimalScale + (0.9f - _minimalScale) * value, 1f);
      _gear.localPosition = new Vector3(
          _minimalOffset + (_maximalOffset - _minimalOffset) * value, 0, 0);
    }
    public void Rotate(float value) {
      // Uses world angles rather than local ones, at 180 degrees per unit of value.
      _gear.eulerAngles = new Vector3(0f, 0f, value * 180);
    }
  }
}
