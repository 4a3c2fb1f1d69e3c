/*
 * Gathers one drug entry: its name and text fields, a Schedule, a Dose and a Calc, a long date and
 * an optional liquid flag.
 */
namespace NorvoTix.Common.MIS.Models
{
    public class Drug
    {
        public string name { get; set; }
        public string type { get; set; }
        /// <summary>
        /// The group is nullable but starts at 0, not null.
        /// </summary>
        public int? group { get; set; } = 0;
        public string text { get; set; }
        public string form { get; set; }
        public string method { get; set; }
        public Schedule schedule { get; set; }
        public string doctor_code { get; set; }
        public long date { get; set; }
        public Dose dose { get; set; }
        public Calc calc { get; set; }
        public bool? liquid { get; set; }
    }
}
