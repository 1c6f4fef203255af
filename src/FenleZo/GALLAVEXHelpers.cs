/*
 * Static helpers that build an object's hierarchy path and choose a prefab by screen aspect ratio.
 */
using UnityEngine;

namespace FenleZo
{
    public class GALLAVEXHelpers
    {
        public static string GetObjectPath(Transform current)
        {
            // Recursion stops at the root, giving paths such as /Canvas/Panel/Button.
            if (current.parent == null)
                return "/" + current.name;

            return GetObjectPath(current.parent) + "/" + current.name;
        }

        public static GameObject GetAspectRatioPrefab(PrefabForAspectRatio[] prefabForAspectRatios)
        {
            float aspectRatio = 1f * Screen.width / (1f * Screen.height);
            // Needs at least one entry. Entry 0 is the fallback and its threshold is never
            // checked; the last later entry whose startAspectRatio is at most width/height wins.
            // E.g. 1920x1080 (1.78) with later thresholds 1.5 and 2.0 picks 1.5.
            PrefabForAspectRatio currentPAR = prefabForAspectRatios[0];
            for (int i = 1; i < prefabForAspectRatios.Length; i++)
            {
                if (aspectRatio >= prefabForAspectRatios[i].startAspectRatio)
                {
                    currentPAR = prefabForAspectRatios[i];
                }
            }
            return currentPAR.prefab;
        }
    }
}
