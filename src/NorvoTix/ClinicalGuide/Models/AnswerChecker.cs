/*
 * Gathers one clinical-guide check result: the decision, answers keyed by coefficient id,
 * question-section headings, short names and every hint node keyed by id. It holds data only, with
 * no logic tying these collections together.
 */
using System.Collections.Generic;
using UMKBCoreAPI.Models.Api.Responses;

namespace NorvoTix.ClinicalGuide.Models
{
	public class AnswerChecker
	{
		/// <summary>
		/// Решение по клиническим рекомендациям
		/// </summary>
		public Alert alert { get; set; }
		/// <summary>
		/// Ответы: ключ - айдишный коэфф, значение - ответ
		/// </summary>
		public Dictionary<string, PersonalizationItem> checker { get; set; } = new Dictionary<string, PersonalizationItem>();
		/// <summary>
		/// Preset with eight section headings keyed "1" to "8", the last for questions not assigned
		/// to any section; assigning the property replaces the whole set.
		/// </summary>
		public Dictionary<string, string> names { get; set; } = new Dictionary<string, string>
		{
			{"1","Укажите формат лечения пациента" },
			{"2","Укажите применимые половозрастные характеристики" },
			{"3","Укажите параметрические признаки пациента" },
			{"4","Укажите применимые патологические признаки" },
			{"5","Укажите сопутствующую терапию пациента" },
			{"6","Укажите применимые анамнестические параметры" },
			{"7","Укажите методы лечения, реабилитации и профилактики, применяемые у пациента" },
			{"8","Не распределенные вопросы" },
		};
		public Dictionary<string, string> shortnames { get; set; } = new Dictionary<string, string>();
		/// <summary>
		/// Все подсказки
		/// </summary>
		public Dictionary<string, ClinRecNode> ClinRec { get; set; } = new Dictionary<string, ClinRecNode>();
	}
}
