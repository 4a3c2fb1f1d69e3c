/*
 * Request to parse a free-text dosage string; lang defaults to "ru".
 */
namespace NorvoTix.Common.UnitsCalc.Models
{
    public class MisParseRequest
    {
        public string key { get; set; }
        public string authkey { get; set; }
        public string fpdosage { get; set; }
        public string lang { get; set; } = "ru";
    }
}
