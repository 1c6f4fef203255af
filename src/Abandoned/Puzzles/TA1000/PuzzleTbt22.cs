/*
 * Runs a button-sequence lock animated with Spine. Pressed buttons are recorded in press order,
 * and pulling the lever compares that order with Password. A wrong order plays the fail animation,
 * whose completion clears the buttons for another try. A right order plays the success animation,
 * then the box opens, the hammer is shown and the component disables itself. Animation completion
 * on both the lever and the box is routed to Complete.
 */
#region

using System;
using Abandoned.Cola;
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;

#endregion

namespace Abandoned.Puzzles.TA1000 {
  public class PuzzleTbt22 : MonoBehaviour {
    private const string Press = "button_press";
    private const string Release = "button_release";
    private const string Fail = "lever_fail";
    private const string Success = "lever_sucsess";
    private const string Show = "box_release";
    private const string Released = "box_released";
    private readonly int[] Password = {
      0, 5,
      8, 4, 2, 9, 7, 6, 1, 3
    };
    [SerializeField] SkeletonAnimation[] _butons;
    /// <summary>
    /// Holds button indices in the order they were pressed, with -1 marking a free slot.
    /// </summary>
    int[] _butonsOrder;
    Button _leverButton;
    bool[] _butonsPressed;
    Button[] _butonsValue;
    [SerializeField] SkeletonAnimation _lever;
    [SerializeField] SkeletonAnimation _box;
    [SerializeField] GameObject _hammer;
    /// <summary>
    /// Set after a lever pull so the comparison runs once, and cleared when the fail animation
    /// completes.
    /// </summary>
    bool wait;

    void Start() {
      _butonsOrder = new int[_butons.Length];
      _butonsPressed = new bool[_butons.Length];
      _butonsValue = new Button[_butons.Length];
      for (var i = 0; i < _butons.Length; i++) {
        _butonsValue[i] = _butons[i].GetComponent<Button>();
        _butonsOrder[i] = -1;
        _butonsPressed[i] = false;
      }
      _leverButton = _lever.GetComponent<Button>();
      _lever.state.Complete += Complete;
      _box.state.Complete += Complete;
    }
    void Reset() {
      for (var i = 0; i < _butons.Length; i++) {
        _butonsOrder[i] = -1;
        // _butonsPressed is left as it is, so the next CheckButtons sees the zeroed value, plays
        // the release animation and clears the flag.
        _butonsValue[i].Value = 0;
      }
    }
    void Update() {
      // Below 0.9 in magnitude the lever is treated as not pulled, and only button state is
      // tracked.
      if (Math.Abs(_leverButton.Value) < 0.9f) {
        CheckButtons();
        return;
      }
      if (wait) return;
      wait = true;
      var failed = false;
      for (var i = 0; i < _butonsOrder.Length; i++) {
        if (Password[i] != _butonsOrder[i]) {
          failed = true;
          break;
        }
      }
      Play(_lever, failed ? Fail : Success);
    }
    void CheckButtons() {
      for (var i = 0; i < _butonsValue.Length; i++) {
        var button = _butonsValue[i];
        // Animations play only when the pressed state changes. A new press is written to the first
        // free slot, and once every slot is filled further presses are not recorded.
        if (button.Value > 0d != _butonsPressed[i]) {
          _butonsPressed[i] = button.Value > 0d;
          if (_butonsPressed[i]) {
            Play(_butons[i], Press);
            for (var j = 0; j < _butonsOrder.Length; j++) {
              if (_butonsOrder[j] != -1) continue;
              _butonsOrder[j] = i;
              break;
            }
          } else {
            Play(_butons[i], Release);
          }
        }
      }
    }
    void Play(SkeletonAnimation skeletonAnimation, string value) {
      skeletonAnimation.AnimationState.SetAnimation(0, value, false);
    }
    void Complete(TrackEntry trackEntry) {
      if (trackEntry.Animation.Name == Fail) {
        _leverButton.Value = 0d;
        Reset();
        wait = false;
      }
      if (trackEntry.Animation.Name == Success) {
        Play(_box, Show);
        // Disabling stops Update, so the lever and buttons are no longer read.
        enabled = false;
      }
      if (trackEntry.Animation.Name != Show) return;
      _hammer.SetActive(true);
      Play(_box, Released);
    }
  }
}
