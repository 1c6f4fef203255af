/*
 * A clickable grid cell of the sign puzzle that reports clicks to its puzzle along with its own
 * coordinates and rank.
 */
using FenleZo.Cola;
using UnityEngine;

namespace FenleZo.Abandoned.Puzzles
{
    public class Htf03PuzzlePlace : MonoBehaviour
    {
        /// <summary>
        /// Assigned by Htf03Puzzle when it initialises; Select depends on it.
        /// </summary>
        [HideInInspector]
        public Htf03Puzzle puzzle;
        [Header("Coordinates")]
        public int x;
        public int y;
        [Header("Solve parameters")]
        [Tooltip("The puzzle solved, when all signs meets rank for places")]
        public int placeRank;
        protected global::Abandoned.Cola.Button button;
        protected ButtonMapper buttonMapper;

        protected void Start()
        {
            button = transform.GetComponent<global::Abandoned.Cola.Button>();
            // The button and mapper may sit on this object or on a child, and the mapper's click
            // events drive Select and Deselect.
            if (!button)
            {
                button = transform.GetComponentInChildren<global::Abandoned.Cola.Button>();
            }
            buttonMapper = transform.GetComponent<ButtonMapper>();
            if (!buttonMapper)
            {
                buttonMapper = transform.GetComponentInChildren<ButtonMapper>();
            }
            buttonMapper.OnClick.AddListener(Select);
            buttonMapper.OnClickOff.AddListener(Deselect);
        }

        public virtual void Select()
        {
            puzzle.PlaceClick(this);
        }

        public virtual void Deselect()
        {
        }
    }
}
