/*
 * Start and finish dates are nullable longs, while duration, finishAlternate and sequence are kept
 * as plain strings.
 */
namespace NorvoTix.Common.MIS.Models
{
    public class Schedule
    {
        public long? dateStart { get; set; }
        public long? dateFinish { get; set; }
        public string duration { get; set; }
        public string finishAlternate { get; set; }
        public string sequence { get; set; }
    }
}
