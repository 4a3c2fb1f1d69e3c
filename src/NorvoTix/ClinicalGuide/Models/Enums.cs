/*
 * Groups two nested enums: a three-way answer and personalization kinds.
 */
namespace NorvoTix.ClinicalGuide.Models
{
	public class Enums
	{
		public enum YesNoUnknown
		{
			Yes,
			No,
			Unknown
		}
		public enum PersonalizationType
		{
			Value,
			Binary
		}
	}
}
