using System;

namespace Abandoned.Cola
{
    /// <summary>
    /// Closed range [min, max].
    /// </summary>
    [Serializable]
    public class Threshold
    {
        public double min;
        public double max;

        public bool In(double value)
        {
            return value >= min && value <= max;
        }
    }
}
