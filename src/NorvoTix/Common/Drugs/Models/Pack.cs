/*
 * Describes a package with id, name and optional dosage; Clone copies the strings and deep-copies
 * dosage through its own Clone.
 */
using NorvoTix.Common.General.Models;
using System;

namespace NorvoTix.Common.Drugs.Models
{
	public class Pack : ICloneable
	{
		public string id { get; set; }
		public string name { get; set; }
		public Dosage dosage { get; set; }
		public object Clone() // create deep copy
		{
			var t = new Pack
			{
				id = this.id,
				name = this.name
			};
			if (dosage != null)
				t.dosage = (Dosage)dosage.Clone();
			return t;
		}
	}
}
