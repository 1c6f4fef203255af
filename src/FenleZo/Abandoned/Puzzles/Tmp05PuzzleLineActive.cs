/*
 * Data for one child path: lineIn selects it, lineOut sets the output.
 */
using UnityEngine;

namespace FenleZo.Abandoned.Puzzles
{
    public class Tmp05PuzzleLineActive : MonoBehaviour
    {
        public int lineIn;
        public int lineOut;

    }
}
