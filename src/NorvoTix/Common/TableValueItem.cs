namespace NorvoTix.Common
{
    /// <summary>
    /// Element for the table of services, procedures, drugs
    /// </summary>
    public class TableValueItem
    {
        /// <summary>
        /// Identifier
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// name
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// value
        /// </summary>
        public double? value { get; set; }

        /// <summary>
        /// Unit code
        /// </summary>
        public uint? unit { get; set; }
    }
}
