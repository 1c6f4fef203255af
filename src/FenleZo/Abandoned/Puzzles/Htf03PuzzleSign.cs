/*
 * A movable puzzle piece that is itself a place. Its x and y track the cell it sits in, its
 * placeRank is matched against the place it moves to, and its clicks go to selection rather than
 * to moves.
 */
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;

namespace FenleZo.Abandoned.Puzzles
{
    public class Htf03PuzzleSign : Htf03PuzzlePlace
    {
        private Htf03PuzzlePlace startPlace;
        private Animator animator;

        public bool isSolved = false;
        public bool IsSolved {
            get {
                return isSolved;
            }
        }

        protected new void Start()
        {
            base.Start();
            animator = GetComponent<Animator>();
        }

        public void GrabStartPosition()
        {
            startPlace = null;
            // The parent at initialisation becomes the starting place that SetStartPosition
            // returns to.
            startPlace = transform.parent.GetComponent<Htf03PuzzlePlace>();
            if (!startPlace)
            {
                Debug.LogError("Sign: " + name + " don't have a Htf03PuzzlePlace component in the parent: " + transform.parent.name);
            }
            SetStartPosition();
        }

        public void SetStartPosition()
        {
            Move(startPlace);
            DeselectButton();
        }

        public override void Select()
        {
            puzzle.SignSelect(this);
        }

        public override void Deselect()
        {
            puzzle.SignDeselect();
        }

        public void DeselectButton()
        {
            if (button)
            {
                button.Value = 0;
            }
        }

        public void SelectErrorStart()
        {
            BlockInputManager.Instance.AddBlock(GetType().Name);
            // Input stays blocked under this type's name until SelectErrorEnd, which also releases
            // the button.
            animator.SetTrigger("isError");
        }

        public void SelectErrorEnd()
        {
            DeselectButton();
            BlockInputManager.Instance.RemoveBlock(GetType().Name);
        }

        public void Move(Htf03PuzzlePlace clickedPlace)
        {
            x = clickedPlace.x;
            y = clickedPlace.y;
            // Reparenting to the place and zeroing the local position snaps the sign onto that
            // cell.
            transform.parent = clickedPlace.transform;
            transform.position = Vector3.zero;
            transform.localPosition = Vector3.zero;
            // The sign counts as solved only while its rank equals that of the place it stands on;
            // every move re-evaluates it.
            if (placeRank == clickedPlace.placeRank)
            {
                isSolved = true;
            }
            else
            {
                isSolved = false;
            }
        }

    }
}
