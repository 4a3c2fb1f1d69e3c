using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace NorvoTix.Common.Drugs.Models
{
    /// <summary>
    /// Календарь назначений
    /// </summary>
    public class AppointmentCalendar : ICloneable
    {
        /// <summary>
        /// Дата, для которой сформирован календарь
        /// Может быть null при определении календарей в аннотациях и тестах,
        /// но при формировании календаря в Actual.СomputeCalendar() календарей с датой = null не будет
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public long? date { get; set; }
        /// <summary>
        /// Список временных рамок приема дозу, который может быть вычислен для данного препарата
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public List<AppointmentCalendarItem> timeReceipt { get; set; } = new List<AppointmentCalendarItem>();

        /// <summary>
        /// Deep copy; each calendar item is cloned individually.
        /// </summary>
        public object Clone()
        {
            var t = new AppointmentCalendar
            {
                date=date
            };
            // If the source list is null, the clone keeps an empty list instead.
            if (timeReceipt != null && timeReceipt.Count > 0)
            {
                foreach (var x in timeReceipt)
                {
                    t.timeReceipt.Add((AppointmentCalendarItem)x.Clone());
                }
            }
            return t;
        }

    }
    /// <summary>
    /// Объект описывающий конкретное время приема и дозу для препарата
    /// </summary>
    public class AppointmentCalendarItem : ICloneable
    {
        /// <summary>
        /// часы приема препарата
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public ushort hours { get; set; }
        /// <summary>
        /// минуты приема препарата
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public ushort minutes { get; set; }
        /// <summary>
        /// Дозировка
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public double? count { get; set; }
        /// <summary>
        /// Only value-type members are held, so the memberwise copy is fully independent.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
