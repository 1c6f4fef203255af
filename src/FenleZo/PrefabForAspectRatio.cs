using System;
using UnityEngine;

namespace FenleZo
{
    /// <summary>
    /// The prefab used from startAspectRatio (width / height) up; see GALLAVEXHelpers.GetAspectRatioPrefab.
    /// </summary>
    [Serializable]
    public class PrefabForAspectRatio
    {
        public float startAspectRatio;
        public GameObject prefab;
    }
}
