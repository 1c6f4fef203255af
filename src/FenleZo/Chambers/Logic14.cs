/*
 * Moves a cursor over a grid of locations and teleports to the selected one. Left/Right and
 * Down/Up change x and y with wrap-around. OpenScreen asks the injected TransitionManager to
 * teleport to that cell's identifier and sets openedValue to 1, which OnEnable resets to 0.
 */
using Abandoned;
using Abandoned.Controllers;
using System;
using Zenject;

namespace FenleZo.Chambers
{
    public class Logic14 : UnityEngine.MonoBehaviour
    {
        [UnityEngine.Header("Locations")]
        public LocationsRow[] locationRows;

        [Serializable]
        public class LocationsRow
        {
            public Location[] cells;
        }

        [UnityEngine.Header("Coordinates")]
        public int x;
        public int y;

        [UnityEngine.Header("Screen opened")]
        public global::Abandoned.Cola.AbstractValue openedValue;

        [Inject]
        TransitionManager transitionManager;

        void OnEnable()
        {
            openedValue.Value = 0;
        }

        void Start()
        {
        }

        public void Left()
        {
            // The column count comes from row 0, so every row is taken to have that many cells.
            // E.g. with 4 cells, Left at 0 wraps to 3 and Right at 3 wraps to 0.
            x--;
            if (x < 0)
            {
                x = locationRows[0].cells.Length - 1;
            }
        }

        public void Right()
        {
            x++;
            if (x > locationRows[0].cells.Length - 1)
            {
                x = 0;
            }
        }

        public void Down()
        {
            y--;
            if (y < 0)
            {
                y = locationRows.Length - 1;
            }
        }

        public void Up()
        {
            y++;
            if (y > locationRows.Length - 1)
            {
                y = 0;
            }
        }

        public void OpenScreen()
        {
            transitionManager.Translate(null, locationRows[y].cells[x].identifier, TransitionType.Teleportation);
            openedValue.Value = 1;
        }
    }
}
