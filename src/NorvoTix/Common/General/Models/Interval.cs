using System;

namespace NorvoTix.Common.General.Models
{
    /// <summary>
    /// Интервал времени приема препарата
    /// </summary>
    public class Interval : ICloneable
    {
        /// <summary>
        /// One of Interval, Regular or TimeDay. x is used for the first two and timesx for TimeDay.
        /// </summary>
        public string type { get; set; } = null;//"[Interval, Regular, TimeDay]"
        /// <summary>
        /// кратность (1,2,3,4) для Regular и Interval
        /// </summary>
        public double x { get; set; }
        /// <summary>
        /// время приема для TimeDay
        /// </summary>
        public string timesx { get; set; }
        /// <summary>
        /// Only a string and a double are held, so the shallow copy fully detaches the clone.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
