/*
 * A fullscreen puzzle that counts as solved when its own Value is near zero and the linked value
 * falls within the threshold. On enable it hides itself if Value is already near 1.
 */
using Abandoned.Cola;
using System;
using UnityEngine;

namespace Abandoned.Puzzles.Ta3 {
  public class BlankPuzzle : PuzzleFullscreen {
    [SerializeField] AbstractValue _value;
    [SerializeField] Threshold _threshold;
    [SerializeField]
    bool _disableOnSolve = true;
    void OnEnable() {
      if (_disableOnSolve && Math.Abs(Value - 1) < 0.001f) {
        gameObject.SetActive(false);
        return;
      }
      OnOpen();
    }
    public void Update() {
      if (Math.Abs(Value) < 0.001f && _threshold.In(_value.Value)) {
        OnSolved();
      }
      Tick();
    }
    /// <summary>
    /// Clears both the linked value and Value so the solve check in Update can pass again.
    /// </summary>
    public void ResetPuzzle() {
      _value.Value = 0;
      Value = 0;
    }
  }
}
