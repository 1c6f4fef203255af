using UnityEngine;

namespace Abandoned
{
    /// <summary>
    /// One place of the map; TransitionManager shows it while it is the current one.
    /// </summary>
    public class Location : MonoBehaviour
    {
        [Header("Location")]
        public string identifier;
        public Vector2 coordinate;

        [Header("Ways out")]
        public Transition[] transitions;

        /// <summary>
        /// Its shown transition that way, or null.
        /// </summary>
        public Transition GetTransition(TransitionType type)
        {
            foreach (Transition transition in transitions)
            {
                if (transition.type == type && transition.gameObject.activeSelf)
                {
                    return transition;
                }
            }
            return null;
        }
    }
}
