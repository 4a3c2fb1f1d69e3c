using System;

namespace NorvoTix.ClinicalGuide.Models
{
	public class PersonalizationItem
	{
		internal Enums.PersonalizationType _type;
		public int sort { get; set; }
		public double? value { get; set; }
		public ulong? unitid { get; set; }
		/// <summary>
		/// Для передачи на клиент ибо enum строка
		/// </summary>
		public string type { get; set; }
		/// <summary>
		/// С какого текста вопрос
		/// </summary>
		public int page { get; set; }
		/// <summary>
		/// Setting this also stores the enum name in type for the client; writing type directly
		/// leaves this value unchanged.
		/// </summary>
		internal Enums.PersonalizationType Type
		{
			get
			{
				return _type;
			}
			set
			{
				type = value.ToString();
				_type = value;
			}
		}
		/// <summary>
		/// Уже айдишник а не имя
		/// </summary>
		public string parent { get; set; }
	}
}
