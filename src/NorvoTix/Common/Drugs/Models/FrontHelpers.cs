namespace NorvoTix.Common.Drugs.Models
{
	/// <summary>
	/// Это помогает понять, чего ждет фронт для кда и чего надо менять в запросах
	/// </summary>
	public class FrontHelpers
	{
		/// <summary>
		/// Ключ рецепта
		/// </summary>
		public string key { get; set; }
		/// <summary>
		/// Способ применения
		/// </summary>
		public string way { get; set; }
		/// <summary>
		/// Логическая группировка
		/// </summary>
		public string step { get; set; }
		/// <summary>
		/// Short and full display text of the dosage, with its id.
		/// </summary>
		public FrontUnit dosage { get; set; }
		public FrontUnit pack { get; set; }
	}
	/// <summary>
	/// A display pair of short and full text with an id, as the front end expects it.
	/// </summary>
	public class FrontUnit
	{
		public string small { get; set; }
		public string full { get; set; }
		public string id { get; set; }
	}
}
