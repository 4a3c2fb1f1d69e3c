/*
 * Result of converting one value: original, base and target values, each with a unit name and
 * short name, plus an alert preset to code 200, level success.
 */
using UMKBCoreAPI.Models.Api.Responses;

namespace NorvoTix.Common.UnitsCalc.Models
{
    public class AnswerSimple
    {
        public double? originalvalue { get; set; }
        public string originalunit { get; set; }
        public string originalunitshort { get; set; }
        public double? basevalue { get; set; }
        public string baseunit { get; set; }
        public string baseunitshort { get; set; }
        public double? targetvalue { get; set; }
        public string targetunit { get; set; }
        public string targetunitshort { get; set; }
        public Alert alert { get; set; } = new Alert(){Code = "200", Level = "success"};
    }
}
