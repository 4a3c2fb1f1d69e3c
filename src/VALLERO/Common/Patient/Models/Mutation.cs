using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace VALLERO.Common.Patient.Models
{
    /// <summary>
    /// Genotype entry of a patient: one gene with its two allele values.
    /// </summary>
    public class Mutation
    {
        /// <summary>
        /// Уникальный идентификтор
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// Имя гена
        /// </summary>
        public string gene { get; set; }
        /// <summary>
        /// Значение первого аллеля
        /// </summary>
        public string allele1 { get; set; }
        /// <summary>
        /// Значение второго аллеля
        /// </summary>
        public string allele2 { get; set; }
    }
}
