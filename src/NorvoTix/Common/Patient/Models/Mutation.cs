using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace NorvoTix.Common.Patient.Models
{
    /// <summary>
    /// Информация об одном из альлелей генов человека
    /// </summary>
    public class Mutation : ICloneable
    {
        /// <summary>
        /// Channel/Rule0_Request0 _id
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string id { get; set; }

        /// <summary>
        /// Id of protocol
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string reference { get; set; }

        /// <summary>
        /// Mutation code
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string code { get; set; }

        /// <summary>
        /// Id of gene
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string idgene { get; set; }

        /// <summary>
        /// Название гена - Типа HLA B, HLA A, C9
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string gene { get; set; }

        /// <summary>
        /// Allele variant 1
        /// </summary>
        [BsonElement, BsonIgnoreIfNull, Obsolete]
        public string allele1 { get; set; }

        /// <summary>
        /// Allele variant 2
        /// </summary>
        [BsonElement, BsonIgnoreIfNull, Obsolete]
        public string allele2 { get; set; }

        /// <summary>
        /// Allele variants
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public System.Collections.Generic.HashSet<string> alleles { get; set; }

        /// <summary>
        /// Copies every scalar field and gives the clone its own alleles set.
        /// </summary>
        public object Clone()
        {
            // The obsolete allele1 and allele2 are copied so older records keep them. newentry is
            // copied too, so the clone keeps the form state even though that property is never
            // stored or serialized.
            var t = new Mutation { allele1 = allele1, allele2 = allele2, code = code, gene = gene, id = id, idgene = idgene, newentry = newentry, reference = reference };
            // A null or empty alleles set stays null in the clone, because the property has no
            // initializer.
            if (alleles != null && alleles.Count > 0)
                t.alleles = new System.Collections.Generic.HashSet<string>(alleles);
            return t;
        }

        /// <summary>
        /// false - лечащий врач подтвердил мутацию,
        /// true - открывается форма для новой мутации проинициализованная из статуса мутации Checkup[last].patient.mutation[x], x - erand
        /// </summary>
        [BsonIgnore, Newtonsoft.Json.JsonIgnore]
        public bool? newentry { get; set; } = false;
    }
}
