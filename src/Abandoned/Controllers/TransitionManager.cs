using UnityEngine;

namespace Abandoned.Controllers
{
    /// <summary>
    /// Keeps the current location: the only one of its locations shown.
    /// </summary>
    public class TransitionManager : MonoBehaviour
    {
        [Header("Locations")]
        public Location[] locations;

        public Location Current { get; private set; }

        public string LocationName
        {
            get { return Current.name; }
        }

        public Vector2 Coordinate
        {
            get { return Current.coordinate; }
        }

        // The scene starts in the location it shows.
        void Start()
        {
            foreach (Location location in locations)
            {
                if (location.gameObject.activeSelf)
                {
                    Current = location;
                    break;
                }
            }
        }

        /// <summary>
        /// Goes through the current location's transition that way, if it has one.
        /// </summary>
        public void Translate(TransitionType type)
        {
            Transition transition = Current ? Current.GetTransition(type) : null;
            if (transition)
            {
                transition.Interact();
            }
        }

        /// <summary>
        /// Hides from (the current location when null) and shows the location named identifier.
        /// </summary>
        public void Translate(Location from, string identifier, TransitionType type)
        {
            Location target = System.Array.Find(locations, location => location.identifier == identifier);
            if (!target)
            {
                Debug.LogWarning("TransitionManager: no location [" + identifier + "] for " + type);
                return;
            }
            if (!from)
            {
                from = Current;
            }
            if (from)
            {
                from.gameObject.SetActive(false);
            }
            Current = target;
            target.gameObject.SetActive(true);
        }
    }
}
