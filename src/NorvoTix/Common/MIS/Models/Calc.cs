/*
 * Holds a list of doses with a count that starts at 0 and a unit that starts at "мг.".
 */
using System.Collections.Generic;

namespace NorvoTix.Common.MIS.Models
{
    public class Calc
    {
        public List<double> dosage { get; set; }
        public double? count { get; set; } = 0;
        public string unit { get; set; } = "мг.";
    }
}
