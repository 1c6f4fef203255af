/*
 * One lamp in the move counter of the sign puzzle: it is shown for each move and, on reset, plays
 * an error animation while input is blocked.
 */
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;

namespace FenleZo.Abandoned.Puzzles
{
    public class Htf03PuzzleIndicator : MonoBehaviour
    {
        private Animator animator;
        private void Start()
        {
            animator = GetComponent<Animator>();
        }

        public void SelectErrorStart()
        {
            BlockInputManager.Instance.AddBlock(GetType().Name);
            // The Animator is fetched again when Start has not run yet, as happens with an object
            // that has stayed inactive.
            if (!animator)
            {
                animator = GetComponent<Animator>();
            }
            if (animator.isActiveAndEnabled)
            {
                animator.SetTrigger("isError");
            }
        }

        public void SelectErrorEnd()
        {
            BlockInputManager.Instance.RemoveBlock(GetType().Name);
            Hide();
        }

        public void Hide() {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

    }
}
