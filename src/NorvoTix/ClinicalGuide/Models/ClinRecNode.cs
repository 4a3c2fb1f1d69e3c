/*
 * Describes one node of a clinical-recommendation tree: its name, child ids, a parent string, its
 * kind, drug form and dosage presets, scores, and a linked drug or concept.
 */
using NorvoTix.Common.Drugs.Models;
using NorvoTix.Common.General.Models;
using System.Collections.Generic;
using UMKBCoreAPI.Models.Api.Responses;

namespace NorvoTix.ClinicalGuide.Models
{
	public enum NodeType
	{
		OR = 0,
		AND = 1,
		Group = 2,
		GroupSeq = 3,
		Nozology = 4,
		Ls = 5,
		Drug = 6,
		FG = 7,
		ATX = 8,
		FP = 9,
		TN = 10,
		Regimen = 11,
		Unknown = 12,
	}
	public class ClinRecNode
	{
		public string name { get; set; }
		/// <summary>
		/// A set, so adding the same child id twice keeps one entry.
		/// </summary>
		public HashSet<string> childs { get; set; } = new HashSet<string>();
		public string parents { get; set; }
		public string type { get; set; }
		/// <summary>
		/// Starts as Unknown while the type string starts null; only the nodeType setter keeps the
		/// two in step, and writing type directly leaves _nodeType unchanged.
		/// </summary>
		internal NodeType _nodeType = NodeType.Unknown;
		public string comment { get; set; }
		internal NodeType nodeType
		{
			get
			{
				return _nodeType;
			}
			set
			{
				// Stores the enum name, so setting NodeType.Drug makes type "Drug".
				type = value.ToString();
				_nodeType = value;
			}
		}
		public List<string> form { get; set; } = new List<string>();
		public List<string> method { get; set; } = new List<string>();
		/// <summary>
		/// Картинко(вместо доз и кво) для кубика(или не для кубика, что пофиг)
		/// </summary>
		public List<Dosage> dosage { get; set; } = new List<Dosage>();
		/// <summary>
		/// Шаблоны расписаний для кубика
		/// </summary>
		public List<string> schedulepreset { get; set; } = new List<string>();
		/// <summary>
		/// Шаблоны интервалов для кубика
		/// </summary>
		public List<string> intervalpreset { get; set; } = new List<string>();
		public double? efficiency { get; set; }
		public double? warning { get; set; }
		public bool? check { get; set; } = true;
		public double? trust { get; set; }
		public Drug drug { get; set; }
		public Concept concept { get; set; }
	}
}
