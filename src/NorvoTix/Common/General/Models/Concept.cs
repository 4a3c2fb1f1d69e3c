using System;
using System.Collections.Generic;

namespace NorvoTix.Common.General.Models
{
    /// <summary>
    /// Diagnosis, allergy or drug reference entry used in the patient lists.
    /// </summary>
    public class Concept : ICloneable
    {
        public string key { get; set; }
        public string id { get; set; }
        public string fpid { get; set; }
        public string type { get; set; }
        public List<string> registers {get;set;}

        /// <summary>
        /// Уровень сущности (для дерева - 0,...)
        /// </summary>
        public uint level { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Наименование в верхнем регистре для алгоритмов поиска
        /// </summary>
        public string namesearch { get; set; }

        /// <summary>
        /// Признак группы/элемента (0 - группа, !0 - элемент)
        /// </summary>
        public int group { get; set; }

        /// <summary>
        /// Признак главного заболевания (основной диагноз в карте) 
        /// </summary>
        public bool main { get; set; }

        /// <summary>
        /// Код, связанный с заболеванием/препаратом
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// Тандартное название препарата
        /// </summary>
        public string nameshort { get; set; }

        /// <summary>
        /// Shallow copy: the registers list reference is shared with the source.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
