/*
 * Runs a move puzzle in which signs are carried between grid places until every sign sits on a
 * place whose rank equals its own. A click on a sign selects it through SignSelect. A later click
 * on a place goes through PlaceClick, which checks the distance, spends one move from the
 * indicator row and moves the sign. Running out of indicators puts every sign back on its starting
 * place. When all signs are solved, input stays blocked for solvedDelay seconds, then solvedValue
 * is set to 1 and the objects to show and hide are switched.
 */
using FenleZo.Abandoned.Model.Managers;
using Abandoned.Cola;
using UnityEngine;

namespace FenleZo.Abandoned.Puzzles
{
    public class Htf03Puzzle : MonoBehaviour
    {
        [Header("General")]
        public Htf03PuzzlePlace[] places;
        public Htf03PuzzleSign[] signs;
        public Htf03PuzzleIndicator[] indicators;
        [Header("Sounds")]
        public AudioSource signSelectSound;
        public AudioSource signDeselectSound;
        public AudioSource wrongMoveSound;       
        public AudioSource correctMoveSound;
        public AudioSource outOfMovesSound;
        public AudioSource solvedSound;
        public AudioSource onSound;
        public AudioSource offSound;
        [Header("Solve params")]
        public AbstractValue solvedValue;
        /// <summary>
        /// Seconds between the last correct move and FinishSolved; input stays blocked for this
        /// time.
        /// </summary>
        private float solvedDelay = 1f;
        public GameObject[] objectsToActivate;
        public GameObject[] objectsToHide;

        private bool isSolved = false;
        private float currentSolvedDelay;
        private Htf03PuzzleSign selectedSign;
        /// <summary>
        /// Moves made since the last reset, which is also the index of the next indicator to light.
        /// </summary>
        private int steps = 0;

        private void Start()
        {
            // An already solved puzzle only switches its objects; signs and places are not wired
            // to it or reset.
            if (solvedValue.Value == 1)
            {
                SetSolvedState();
            }
            else
            {
                InitPuzzle();
                RestoreStartPositions();
            }
        }

        private void Update()
        {
            TickSolved();
        }


        /// <summary>
        /// Each sign takes its current parent place as its start, and each sign and place gets this
        /// puzzle as the target of its clicks.
        /// </summary>
        private void InitPuzzle()
        {
            for (int i = 0; i < signs.Length; i++)
            {
                signs[i].GrabStartPosition();
                signs[i].puzzle = this;
            }
            for (int i = 0; i < places.Length; i++)
            {
                places[i].puzzle = this;
            }
            FlushIndicators();
        }

        private void RestoreStartPositions()
        {
            for (int i = 0; i < signs.Length; i++)
            {
                signs[i].SetStartPosition();
            }
        }

        private void RestartPuzzle()
        {
            ResetIndicators();
            RestoreStartPositions();
        }

        public void SignSelect(Htf03PuzzleSign newSelectedSign)
        {
            signSelectSound.Play();
            // A second sign clicked while one is held counts as an error: both play their error
            // animation and the held sign stays selected. The select sound has already played.
            if (selectedSign && selectedSign.GetInstanceID() != newSelectedSign.GetInstanceID())
            {
                wrongMoveSound.Play();
                selectedSign.SelectErrorStart();
                newSelectedSign.SelectErrorStart();
                return;
            }
            selectedSign = newSelectedSign;
        }

        public void SignDeselect()
        {
            signDeselectSound.Play();
            selectedSign = null;
        }

        public void PlaceClick(Htf03PuzzlePlace clickedPlace)
        {
            if (!selectedSign)
            {
                return;
            }
            // Clicks are ignored once solved, including during the delay before FinishSolved.
            if (solvedValue.Value == 1 || isSolved)
            {
                return;
            }

            int deltaX = Mathf.Abs(selectedSign.x - clickedPlace.x);
            int deltaY = Mathf.Abs(selectedSign.y - clickedPlace.y);
            // Allowed moves are any of the eight neighbouring cells, or two cells straight along a
            // row or column; the sign's own cell also passes. From (1,1), the cells (3,1) and
            // (2,2) are allowed and (3,2) is not.
            bool isAroundMove =
                (deltaX <= 1 && deltaY <= 1) ||
                (deltaX <= 2 && deltaY <= 0) ||
                (deltaX <= 0 && deltaY <= 2);
            if (isAroundMove)
            {
                correctMoveSound.Play();
                // When the move budget runs out the board has already been reset, so the sign is
                // not moved.
                if(!AddStep()) {
                    return;
                }
                selectedSign.Move(clickedPlace);
                selectedSign.DeselectButton();

                CheckPuzzleSolve();
            }
            else
            {
                wrongMoveSound.Play();
            }
        }

        private void CheckPuzzleSolve()
        {
            for (int i = 0; i < signs.Length; i++)
            {
                if (!signs[i].IsSolved)
                {
                    return;
                }
            }
            StartSolved();
        }

        private void StartSolved()
        {
            // The block is keyed by this type's name, and FinishSolved removes the same key.
            BlockInputManager.Instance.AddBlock(GetType().Name);
            isSolved = true;
            currentSolvedDelay = solvedDelay;
        }

        private void TickSolved()
        {
            if (currentSolvedDelay > 0)
            {
                currentSolvedDelay -= Time.deltaTime;
                if (currentSolvedDelay <= 0)
                {
                    FinishSolved();
                }
            }
        }

        private void FinishSolved()
        {
            solvedSound.Play();
            currentSolvedDelay = 0f;
            solvedValue.Value = 1;
            BlockInputManager.Instance.RemoveBlock(GetType().Name);
            SetSolvedState();
        }

        private void SetSolvedState()
        {
            for (int i = 0; i < objectsToActivate.Length; i++)
            {
                objectsToActivate[i].SetActive(true);
            }

            for (int i = 0; i < objectsToHide.Length; i++)
            {
                objectsToHide[i].SetActive(false);
            }
        }

        // Скрыть световые индикаторы - сброс счетчика шагов
        private void FlushIndicators()
        {
            steps = 0;
            for (int i = 0; i < indicators.Length; i++)
            {
                indicators[i].Hide();
            }

        }

        // Сбросить световые индикаторы с анимацией ошибки
        private void ResetIndicators()
        {
            // Unlike FlushIndicators, this does not hide the indicators but tells them to play
            // their error animation.
            steps = 0;
            for (int i = 0; i < indicators.Length; i++)
            {
                indicators[i].SelectErrorStart();
            }            
        }

        // Добавить шаг
        private bool AddStep() {
            // The indicator is lit before the limit test. With five indicators, four moves go
            // through; the fifth lights the last indicator, plays the out-of-moves sound and
            // resets the board instead of moving.
            indicators[steps].Show();
            if(steps >= indicators.Length - 1) {
                outOfMovesSound.Play();
                RestartPuzzle();
                return false;
            }
            steps++;
            return true;
        }

        public void OnBox() {
            onSound.Play();
        }

        public void OffBox() {
            offSound.Play();
        }

    }
}
