using System;

namespace NorvoTix.Common.General.Models
{
    /// <summary>
    /// Представление дозировки
    /// </summary>
    public class Dosage : ICloneable
    {
        /// <summary>
        /// Expected to be one of value, range or MNN. Null means not yet set.
        /// </summary>
        public string type { get; set; } =null;//"[value, range, MNN]"
        /// <summary>
        /// Значение
        /// </summary>
        public double? value_1 { get; set; }
        /// <summary>
        /// Значение - максимальное для диапазона
        /// </summary>
        public double? value_2 { get; set; }
        /// <summary>
        /// Идентификатор - минимальное для диапазона
        /// </summary>
        public string id_1 { get; set; }
        /// <summary>
        /// Идентификатор - максимальное для диапазона
        /// </summary>
        public string id_2 { get; set; }
        /// <summary>
        /// Идентификатор дозировки
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// Every member is a string or a nullable number, so a memberwise copy fully separates the
        /// two objects.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
