using NorvoTix.Common.General.Models;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace NorvoTix.Common.Drugs.Models
{
	/// <summary>
	/// Parsed dosage form of a drug: form, route of administration, dosage entries, pack and raw
	/// numeric values.
	/// </summary>
	public class FDosage : ICloneable
	{
		/// <summary>
		/// ID лекарственной формы
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public string form { get; set; }
		/// <summary>
		/// Лекарственная форма
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public string form_name { get; set; }
		/// <summary>
		/// Лекарственная форма (сокр.)
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public string form_name_short { get; set; }
		/// <summary>
		/// ID пути введения
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public string method { get; set; }
		/// <summary>
		/// Путь введения
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public string method_name { get; set; }
		/// <summary>
		/// Путь введения (сокр.)
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public string method_name_short { get; set; }
		/// <summary>
		/// Документация - только для известных лекарств
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public List<Dosage> dosage { get; set; } = new List<Dosage>();
		/// <summary>
		/// Описание фасовки
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public Pack pack { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public List<double> value { get; set; }
		/// <summary>
		/// Deep copy; a null or empty value list becomes null in the clone, and a null dosage list
		/// becomes an empty list.
		/// </summary>
		public object Clone() // create deep copy
		{
			var t = new FDosage
			{
				form = this.form,
				form_name = this.form_name,
				form_name_short = this.form_name_short,
				method = this.method,
				method_name = this.method_name,
				method_name_short = this.method_name_short
			};
			if (pack != null)
				t.pack = (Pack)pack.Clone();
			// Entries are added to the clone's initialized list, so a null source list yields an
			// empty list, not null.
			if (dosage != null && dosage.Count > 0)
			{
				foreach (var x in dosage)
				{
					t.dosage.Add((Dosage)x.Clone());
				}
			}
			if (value != null && value.Count > 0)
			{
				t.value = new List<double>(value);
			}
			return t;
		}
	}
}
