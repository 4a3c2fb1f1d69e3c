namespace NorvoTix.Common.UnitsCalc
{
    public static class Constants
    {
        public static class Keys
        {
            /// <summary>
            /// The concept-list search key (MainKeys.Anj.SearchConceptList), set by Config.Initialize.
            /// </summary>
            public static string ConceptList { get; set; }
        }
    }
}
