/*
 * Holds a drug's dosing schedule: start and finish timestamps, alternate finish text, a once flag,
 * intervals and calendar entries. Clone copies the scalar fields and deep-copies each interval and
 * calendar entry through their own Clone.
 */
using NorvoTix.Common.General.Models;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorvoTix.Common.Drugs.Models
{
	public class Schedule : ICloneable
	{
		[BsonElement]
		[BsonIgnoreIfNull]
		public long? dateStart { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public long? dateFinish { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string finishAlternate { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public List<Interval> interval { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public bool? once { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public List<AppointmentCalendar> appointmentСalendar { get; set; }
		public object Clone() // create deep copy
		{
			var t = new Schedule
			{
				dateStart = this.dateStart,
				dateFinish = this.dateFinish,
				finishAlternate = this.finishAlternate,
				once = this.once
			};
			// A null or empty list stays null in the copy, so cloning a schedule with zero
			// intervals gives interval null, not an empty list; the calendar list below follows
			// the same rule.
			if(interval != null && interval.Count>0)
			{
				t.interval = new List<Interval>(interval.Count);
				foreach (var x in interval)
				{
					t.interval.Add((Interval)x.Clone());
				}
			}
			if (appointmentСalendar != null && appointmentСalendar.Count > 0)
			{
				t.appointmentСalendar = new List<AppointmentCalendar>(appointmentСalendar.Count);
				foreach (var x in appointmentСalendar)
				{
					t.appointmentСalendar.Add((AppointmentCalendar)x.Clone());
				}
			}
			return t;
		}
	}
}
