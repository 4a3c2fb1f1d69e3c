/*
 * String constants naming three document form kinds: recipe, list and protocol.
 */
using System.Collections.Generic;

namespace NorvoTix.Common.Recipes.Models
{
	public static class FormType
	{
		public const string Recipe = "recipe";
		public const string List = "list";
		public const string Protocol = "protocol";
	}
}
