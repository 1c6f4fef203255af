/*
 * Sets the Spine skeleton to activeSkin while condition is non-zero and to inactiveSkin while it
 * is zero, and only does so when the value changes.
 */
using Abandoned.Cola;
using Spine.Unity;
using UnityEngine;

namespace FenleZo.Abandoned.Controllers
{
    [RequireComponent(typeof(SkeletonAnimation))]
    public class SkinSwitcher : MonoBehaviour
    {
        public AbstractValue condition;
        public string activeSkin;
        public string inactiveSkin;
        
        SkeletonAnimation skeletonAnimation;
        /// <summary>
        /// Starting at -100 makes the first Update apply a skin, unless the condition happens to
        /// read exactly -100.
        /// </summary>
        double prevValue = -100;

        void Start ()
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        }
        
        void Update ()
        {
            if (prevValue != condition.Value)
            {
                prevValue = condition.Value;
                if (condition.Value == 0)
                {
                    skeletonAnimation.skeleton.SetSkin(inactiveSkin);
                }
                else
                {
                    skeletonAnimation.skeleton.SetSkin(activeSkin);
                }
            }
        }
    }
}
