using Abandoned.Cola;
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;

namespace Abandoned.Puzzles {
  /// <summary>
  /// A puzzle over the whole screen: swipes stop while it is open; Value is 1 once solved, and the
  /// solved puzzle closes itself after closeDelay.
  /// </summary>
  public abstract class PuzzleFullscreen : AbstractValue {
    [Header("Close")]
    public float closeDelay = 1f;

    private double solved;
    private float closeTimer = -1f;

    public override double Value {
      get { return solved; }
      set {
        solved = value;
        SaveValue.Fire(this);
      }
    }

    protected void OnOpen() {
      closeTimer = -1f;
      if (Singleton<GestureManager>.Instance) {
        Singleton<GestureManager>.Instance.DisableGestures();
      }
    }

    protected void OnSolved() {
      Value = 1;
      closeTimer = closeDelay;
    }

    protected void Tick() {
      if (closeTimer < 0f) {
        return;
      }
      closeTimer -= Time.deltaTime;
      if (closeTimer <= 0f) {
        closeTimer = -1f;
        gameObject.SetActive(false);
      }
    }

    void OnDisable() {
      if (Singleton<GestureManager>.Instance) {
        Singleton<GestureManager>.Instance.EnableGestures();
      }
    }
  }
}
