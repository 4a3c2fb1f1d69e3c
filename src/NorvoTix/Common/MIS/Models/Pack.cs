/*
 * Holds a package quantity and name, with the unit defaulting to "шт.".
 */
namespace NorvoTix.Common.MIS.Models
{
    public class Pack
    {
        public double? value { get; set; }
        public string unit { get; set; } = "шт.";
        public string pack_name { get; set; }
    }
}
