using NorvoTix.Common.General.Models;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace NorvoTix.Common.Drugs.Models
{
	/// <summary>
	/// Fields not declared here are skipped when a stored document is read, so extra or retired
	/// fields in the database do not break loading.
	/// </summary>
	[BsonIgnoreExtraElements]
	public class Drug : ICloneable
	{
		/// <summary>
		/// Признак редактирования лекарства (через ответ)
		/// </summary>
		[BsonIgnore]
		public bool edit { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string key { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string id { get; set; }
		[BsonElement]
		public List<string> recipes { get; set; } = new List<string>();
		/// <summary>
		/// Returns the last entry of recipes, or null when the list is null or empty; for recipes
		/// ["a","b"] it returns "b".
		/// </summary>
		[BsonIgnore]
		public string lastrecipe
		{
			get
			{
				if (recipes == null || recipes.Count == 0)
					return null;
				return recipes[recipes.Count - 1];
			}
		}
		/// <summary>
		/// Kept out of BSON and both JSON formats, so this value exists only in memory and is lost
		/// on any save or round trip; Clone still copies it.
		/// </summary>
		[BsonIgnore]
		/// <summary>
		/// УМКБ 2 - ID чекфлоу, которым создано лекарство
		/// </summary>
		[JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public string doctor_code { get; set; }
		[BsonIgnore]
		/// <summary>
		/// УМКБ 2 - ID организации, на которую прикреплен код врача для данного лекарства
		/// </summary>
		[JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public string clinic_code { get; set; }
		[BsonIgnore]
		/// <summary>
		/// УМКБ 2 - ID подразделения, на которую прикреплен код врача для данного лекарства
		/// </summary>
		[JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public string dep_code { get; set; }
		/// <summary>
		/// Stored in neither BSON nor anywhere else by attribute here, but still serialized to
		/// JSON; Clone copies it.
		/// </summary>
		[BsonIgnore]
		public long date { get; set; }
		[JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public bool phantom { get; set; }
		/// <summary>
		/// Starts as 0 rather than null, so it is written to BSON unless a caller sets it to null
		/// explicitly.
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public int? group { get; set; } = 0;
		[BsonElement]
		[BsonIgnoreIfNull]
		public string fpid { get; set; }
		/// <summary>
		/// BsonIgnoreIfNull has no effect on a non-nullable uint, so zero is still written.
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public uint recipeCount { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string mnnid { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string mnnname { get; set; }
		/// <summary>
		/// Признак лекарства.
		/// 
	/// fg - известное лекарство (fff)
		/// atx - неизвестное лекарство (ff)
		/// lf - лекарственная форма
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public string type { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string code { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public uint level { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string name { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string namesearch { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string recipenameid { get; set; }
		/// <summary>
		/// Название без дозировок (только для фгн)
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public string text { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string parsedosage { get; set; }
		/// <summary>
		/// Целиком вся форма, спаршенная
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public FDosage dosage { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public Calc calc { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public Schedule schedule { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string duration { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string duration_id { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string freq { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string freq_id { get; set; }
		[BsonElement]
		public bool solute { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string specials { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public bool? liquid { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string proto { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string proto_date { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string proto_key { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string pdate { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string pproto { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string pkey { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		/// <summary>
		/// Признак отмены данного назначения
		/// </summary>
		public bool repeal { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		/// <summary>
		/// Номер документа с отменой данного назначения. 
		/// Если он проткол и в приложении, то тогда будет \n после номера (cgsindex для перехода)
		/// Если он рецепт, то это выглядит как id \n n (где id recipe и n весь номер рецепта)
		/// </summary>
		public string repealdoc { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string repealdate { get; set; }
		[BsonElement]
		[BsonIgnoreIfNull]
		public string repealproto { get; set; }
		/// <summary>
		/// Фарм подгруппа
		/// </summary>
		[JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public uint fg_id { get; set; }
		[JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public string fg_name { get; set; }
		/// <summary>
		/// АТХ подгруппа
		/// </summary>
		[JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public uint atx_id { get; set; }
		[JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public string atx_name { get; set; }
		/// <summary>
		/// Фарм аналог
		/// </summary>
		[JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public uint fa_id { get; set; }
		[JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public string fa_name { get; set; }
		/// <summary>
		/// УМКБ 10
		/// </summary>
		[JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public uint umkb10_id { get; set; }
		[JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public string umkb10_name { get; set; }
		/// <summary>
		/// Просто поля, которые нужно вставить в протокол
		/// </summary>
		[BsonElement]
		[BsonIgnoreIfNull]
		public Dictionary<string, List<string>> fields { get; set; }
		/// <summary>
		/// Deep copy: strings and value types are assigned, nested objects are cloned, and lists
		/// and the fields dictionary get new containers so edits to the copy do not reach this
		/// instance.
		/// </summary>
		public object Clone() // create deep copy
		{
			var t = new Drug
			{
				atx_id = this.atx_id,
				atx_name = this.atx_name,
				clinic_code = this.clinic_code ,
				date = this.date ,
				dep_code = this.dep_code,
				doctor_code = this.doctor_code ,
				duration = this.duration,
				duration_id = this.duration_id,
				edit = this.edit,
				fa_id = this.fa_id,
				fa_name = this.fa_name,
				fg_id = this.fg_id,
				fg_name = this.fg_name,
				fpid = this.fpid,
				freq = this.freq,
				freq_id = this.freq_id,
				group = this.group,
				id = this.id,
				key = this.key,
				code = this.code,
				level = this.level,
				liquid = this.liquid,
				mnnid = this.mnnid,
				mnnname = this.mnnname,
				name = this.name ,
				namesearch = this.namesearch,
				parsedosage = this.parsedosage,
				pdate = this.pdate,
				phantom = this.phantom,
				pkey = this.pkey ,
				pproto = this.pproto ,
				proto = this.proto,
				proto_date = this.proto_date ,
				proto_key = this.proto_key,
				recipeCount = this.recipeCount,
				recipenameid = this.recipenameid,
				repeal = this.repeal,
				repealdate = this.repealdate,
				repealdoc = this.repealdoc ,
				repealproto = this.repealproto,
				solute = this.solute,
				specials = this.specials ,
				text = this.text,
				type = this.type,
				umkb10_id = this.umkb10_id,
				umkb10_name = this.umkb10_name
			};
			if (calc != null)
				t.calc = (Calc)calc.Clone();
			if (dosage != null)
				t.dosage = (FDosage)dosage.Clone();
			// An empty fields dictionary is not copied, so the clone has null there instead of an
			// empty dictionary.
			if (fields != null && fields.Count > 0)
			{
				t.fields = new Dictionary<string, List<string>>();
				foreach (var x in fields)
				{
					// Null list values are kept as null keys rather than dropped, so the clone has
					// the same key set.
					if (x.Value == null)
						t.fields.Add(x.Key, null);
					else
						t.fields.Add(x.Key, new List<string>(x.Value));
				}
			}

			// A null recipes list keeps the clone's default empty list, so the clone never has
			// null recipes.
			if (recipes != null)
				t.recipes = new List<string>(recipes);
			if (schedule != null)
				t.schedule = (Schedule)schedule.Clone();
			return t;
		}
	}
}
