/*
 * Base for components exposing one numeric value that others read and set.
 */
using UnityEngine;

namespace Abandoned.Cola
{
    public abstract class AbstractValue : MonoBehaviour
    {
        public abstract double Value { get; set; }
    }
}
