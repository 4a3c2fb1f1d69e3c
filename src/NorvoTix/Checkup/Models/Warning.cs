using NorvoTix.Common.General.Models;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace NorvoTix.Checkup.Models
{
	/// <summary>
	/// Суть предупреждения
	/// </summary>
	public class Warning : ICloneable
	{
		/// <summary>
		/// УМКБ 2 - Id + _, если подсказка направлена на клин. реки (как для всех варнингов в группе)
		/// </summary>
		public string id { get; set; }
		/// <summary>
		/// Вероятность указанного props
		/// </summary>
		public double? value { get; set; }
		/// <summary>
		/// УМКБ 2 - доверительная вероятность, как minvalue + correct на pr_ver_w
		/// </summary>
		public double? trust { get; set; }
		/// <summary>
		/// Если вероятность такая, то можно тригериться (для варнинга на нуле, например)
		/// </summary>
		public int step { get; set; }
		/// <summary>
		/// Тип, который нужно (ls, Drug, drug)
		/// </summary>
		public string type { get; set; }
		/// <summary>
		/// иконка с иды фжтпкнрп
		/// </summary>
		public string icon { get; set; }
		/// <summary>
		/// УМКБ 2 - значение из базы, если значение врнинга и айдишник этого значения одинаковые, чтобы вывести сообщение только один раз
		/// </summary>
		public int? delimiter { get; set; }
		/// <summary>
		/// УМКБ 2 - Строки и их тип, которые нужно добавить, если вероятность upper. Предупреждение выдается в формате механизма объяснений.
		///  Подустой массив, чтобы передать что сообщение в принципе должно показаться, а вот хз что конкретное написать, надо разворачивать синдром.
		///  Сам UPPER ничего не делает, это ответственность фронта
		/// </summary>
		public List<WarningSubject> subjects { get; set; } = new List<WarningSubject>();
		public HashSet<string> hint { get; set; } = new HashSet<string>();
		/// <summary>
		/// Deep copy; an empty hint set is left as the clone's fresh empty set, and subjects are
		/// cloned one by one into the clone's own list.
		/// </summary>
		public object Clone() // create deep copy
		{
			var t = new Warning
			{
				delimiter = this.delimiter,
				icon = this.icon,
				id = this.id,
				step = this.step,
				trust = this.trust,
				type = this.type,
				value = this.value
			};
			if (hint != null && hint.Count > 0)
				t.hint = new HashSet<string>(hint);
			if (subjects != null && subjects.Count > 0)
			{
				foreach (var o in subjects)
				{
					t.subjects.Add((WarningSubject)o.Clone());
				}
			}
			return t;
		}
	}
	/// <summary>
	/// One item named in a warning, with keys to hide when it is shown.
	/// </summary>
	public class WarningSubject : ICloneable
	{
		public string subjectid { get; set; }
		public string drugkey { get; set; }
		//Если drug - забирать стрелочку и типы скрытия из базы
		//Если ls - значение из базы и ts, ему будет соотв. step
		/// <summary>
		/// Рецепт или привычка или комментарий или лекарство
		/// </summary>
		public string type { get; set; }
		/// <summary>
		/// Применяется только к рецептам, квадратик или точка
		/// </summary>
		public bool arrow { get; set; }
		public HashSet<string> hidekeys { get; set; } = new HashSet<string>();
		/// <summary>
		/// Deep copy; hidekeys gets a new set, so changes in the clone do not touch the source.
		/// </summary>
		public object Clone() // create deep copy
		{
			var t = new WarningSubject
			{
				arrow = this.arrow,
				drugkey = this.drugkey,
				subjectid = this.subjectid,
				type = this.type
			};
			if (hidekeys != null && hidekeys.Count > 0)
				t.hidekeys = new HashSet<string>(hidekeys);
			return t;
		}
	}
}
