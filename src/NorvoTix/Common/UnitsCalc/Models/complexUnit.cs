using UMKBCoreAPI.Models.Api.Responses;

namespace NorvoTix.Common.UnitsCalc.Models
{
    /// <summary>
    /// A unit id with a value: a derived unit and its factor, a part of a complex unit, or a
    /// converted amount. A non-null alert marks a failed conversion.
    /// </summary>
    public class complexUnit
    {
        public string id { get; set; }
        public double? value { get; set; }
        public Alert alert { get; set; }
        public string action { get; set; }
    }
}
