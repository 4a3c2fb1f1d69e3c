/*
 * A value pair whose type defaults to "value" and unit to "мг."; either value may stay null.
 */
namespace NorvoTix.Common.MIS.Models
{
    public class Mnn
    {
        public string type { get; set; } = "value";
        public double? value_1 { get; set; }
        public double? value_2 { get; set; }
        public string unit { get; set; } = "мг.";
    }
}
