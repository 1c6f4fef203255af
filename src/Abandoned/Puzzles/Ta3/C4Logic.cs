/*
 * Lets the player pick one of several exits, where each condition value has a transition at the
 * same index. DoorSelected remembers the transition for the last positive condition, resets
 * everything and shows the solved objects. LoadPortal later re-enables that transition and
 * triggers it.
 */
using Abandoned.Cola;
using Abandoned.Puzzles;
using UnityEngine;

namespace Abandoned.Puzzles.Ta3 {
  public class C4Logic : MonoBehaviour {
    [Header("Puzzle setup")]
    public BlankPuzzle puzzle;
    public GameObject[] solvedObjects;
    [Header("Solve conditions")]
    public AbstractValue[] puzzleConditions;
    public Transition[] puzzleTransitions;
    private Transition activeTransition;
    public float transitionDelay = 1f;
    void OnEnable() {
      ResetPuzzle();
      for (var i = 0; i < solvedObjects.Length; i++) {
        solvedObjects[i].SetActive(false);
      }
    }
    void ResetPuzzle() {
      puzzle.ResetPuzzle();
      for (var i = 0; i < puzzleConditions.Length; i++) {
        puzzleConditions[i].Value = 0;
      }
      for (var i = 0; i < puzzleTransitions.Length; i++) {
        puzzleTransitions[i].gameObject.SetActive(false);
      }
    }
    public void DoorSelected() {
      for (var i = 0; i < puzzleConditions.Length; i++) {
        if (puzzleConditions[i].Value > 0) {
          // A later positive condition overrides an earlier one, so conditions 0, 1, 1 select
          // transition 2.
          activeTransition = puzzleTransitions[i];
        }
      }
      // ResetPuzzle hides all transitions but leaves activeTransition set, which is why LoadPortal
      // activates it again.
      ResetPuzzle();
      for (var i = 0; i < solvedObjects.Length; i++) {
        solvedObjects[i].SetActive(true);
      }
    }
    public void LoadPortal() {
      // Unity's object check also treats a destroyed transition as absent.
      if (!activeTransition) return;
      activeTransition.gameObject.SetActive(true);
      activeTransition.Interact();
    }
  }
}
