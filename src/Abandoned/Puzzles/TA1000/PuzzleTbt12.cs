/*
 * Plays a looping mechanical animation. Each frame a phase advances and is mapped to 0..1 by a
 * sine, and that single value drives the springs, tumblers, sticks and two gear chains. Start must
 * run before Update because it builds the chains, which share the middle and large gears.
 */
using Abandoned.Puzzles.TA1000.Tbt12;
using UnityEngine;

namespace Abandoned.Puzzles.TA1000 {
  public class PuzzleTbt12 : MonoBehaviour {
    [Header("GearsAndSprings")]
    [SerializeField]
    Tumbler _tumblerHorizontal;
    [SerializeField] GearWithSpring _gearLeft;
    [SerializeField] GearWithSpring _gearRight;
    [SerializeField] Tumbler _tubmlerVertical;
    [SerializeField] GearWithSpring _gearTop;
    [SerializeField] GearWithSpring _gearBottom;
    [Header("Sticks")]
    [SerializeField]
    Stick _stickLeft;
    [SerializeField] Stick _stickRight;
    [SerializeField] Stick _stickTop;
    [SerializeField] Stick _stickBottom;
    [Header("Gears")]
    [SerializeField]
    Gear _gearLarge;
    [SerializeField] Gear _gearMiddle;
    [SerializeField] Gear _gearLittleTop;
    [SerializeField] Gear _gearLittleBottom;
    [SerializeField] Gear _gearHandleTop;
    [SerializeField] Gear _gearHandleBottom;
    float _value;
    GearConnection _topConnection;
    GearConnection _bottomConnection;
    void Start() {
      _topConnection = new GearConnection();
      _topConnection.Add(_gearHandleTop, 1f);
      _topConnection.Add(_gearLittleTop, 0.75f);
      _topConnection.Add(_gearMiddle, 0.4f);
      _topConnection.Add(_gearLarge, 0.075f);
      _bottomConnection = new GearConnection();
      _bottomConnection.Add(_gearHandleBottom, 1f);
      _bottomConnection.Add(_gearLittleBottom, 0.75f);
      _bottomConnection.Add(_gearMiddle, 0.4f);
      _bottomConnection.Add(_gearLarge, 0.075f);
    }
    void Update() {
      // The phase grows by 2.5 radians per second with no wrap. The next line maps it to 0..1, so
      // phase 0 gives 0.5 and phase π/2 gives 1.
      _value += Time.deltaTime * 2.5f;
      var value = (1f + Mathf.Sin(_value)) / 2f;
      _gearLeft.Squize(value);
      // With value in 0..1 the double sine stays between 0 and about 0.75, which GearWithSpring
      // scales by 180 degrees.
      _gearLeft.Rotate(Mathf.Sin(Mathf.Sin(value)));
      _gearRight.Squize(value);
      _gearRight.Rotate(Mathf.Sin(Mathf.Sin(value)));
      _gearTop.Squize(value);
      _gearTop.Rotate(Mathf.Sin(Mathf.Sin(value)));
      _gearBottom.Squize(value);
      _gearBottom.Rotate(Mathf.Sin(Mathf.Sin(value)));
      _tubmlerVertical.Set(value);
      _tumblerHorizontal.Set(value);
      _stickLeft.Set(value);
      // Opposite sticks get 1 - value so they move against each other.
      _stickRight.Set(1f - value);
      _stickTop.Set(value);
      _stickBottom.Set(1f - value);
      // Both chains write the middle and large gears with the same value, multiplier and index
      // parity, so the second call sets the same angles as the first.
      _topConnection.Rotate(value);
      _bottomConnection.Rotate(value);
    }
    class GearConnection {
      readonly System.Collections.Generic.List<Gear> _gears =
          new System.Collections.Generic.List<Gear>();
      readonly System.Collections.Generic.List<float> _multiplier =
          new System.Collections.Generic.List<float>();
      public void Add(Gear gear, float multiplier) {
        _gears.Add(gear);
        _multiplier.Add(multiplier);
      }
      /// <summary>
      /// Angles are absolute: value times multiplier times 90 degrees, with the direction flipping
      /// at each index. At value 1 the top chain gives 90, -67.5, 36 and -6.75 degrees.
      /// </summary>
      public void Rotate(float value) {
        for (var i = 0; i < _gears.Count; i++) {
          _gears[i].Rotate(
              value * _multiplier[i] * (i % 2 == 0 ? 1 : -1) * 90f);
        }
      }
    }
  }
}
