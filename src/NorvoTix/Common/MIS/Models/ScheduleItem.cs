/*
 * A typed pair of nullable values, each with its own unit, plus an id.
 */
namespace NorvoTix.Common.MIS.Models
{
    public class ScheduleItem
    {
        public string type { get; set; }
        public double? value_1 { get; set; }
        public double? value_2 { get; set; }
        public string unit_1 { get; set; }
        public string unit_2 { get; set; }
        public string id { get; set; }
    }
}
