using Abandoned.Cola;
using Abandoned.Controllers;
using UnityEngine;
using Zenject;

namespace Abandoned
{
    /// <summary>
    /// A way from the location it lies in to its target; open (Value 1) while its object is shown.
    /// </summary>
    public class Transition : AbstractInteractable
    {
        [Header("Target")]
        public TransitionType type;
        public Location target;

        [Inject] private TransitionManager transitionManager;

        public override double Value
        {
            get { return gameObject.activeSelf ? 1 : 0; }
            set { gameObject.SetActive(value > 0); }
        }

        public override void Interact()
        {
            Transform parent = transform.parent;
            while (parent && !parent.GetComponent<Location>())
            {
                parent = parent.parent;
            }
            transitionManager.Translate(parent ? parent.GetComponent<Location>() : null, target.identifier, type);
        }
    }
}
