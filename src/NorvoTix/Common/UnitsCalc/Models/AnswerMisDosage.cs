/*
 * Holds a parsed dosage answer for JSON output: the dosage values and unit name are always
 * written, the use_* pairs only when non-null, and the numeric unit ids and *_internal working
 * values never appear in JSON.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using UMKBCoreAPI.Models.Api.Responses;
using NorvoTix.Common.General.Models;

namespace NorvoTix.Common.UnitsCalc.Models
{
    public class AnswerMisDosage
    {
        public List<double> dosage { get; set; }
        public string dosage_unit { get; set; }
        /// <summary>
        /// JsonIgnore Always means System.Text.Json neither writes nor reads these ids, so code
        /// must set them directly.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.Always)]
        public uint dosage_unit_id { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public double? use_calc { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string use_calc_unit { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.Always)]
        public uint use_calc_unit_id { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public double? use_duration { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string use_duration_unit { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.Always)]
        public uint use_duration_unit_id { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.Always)]
        public double? calc_internal { get; set; }
        [JsonIgnore(Condition = JsonIgnoreCondition.Always)]
        public string calc_unit_internal { get; set; }
        /// <summary>
        /// Defaults to a success alert with code 200, so an answer nobody changes reports success.
        /// </summary>
        public Alert alert { get; set; } = new Alert(){Code = "200", Message = "success", Sticky = false, Title = string.Empty, Level = string.Empty};
        /// <summary>
        /// Starts as an empty list rather than null, so callers can add to it at once.
        /// </summary>
        [JsonIgnore(Condition = JsonIgnoreCondition.Always)]
        public List<Dosage> dosage_internal { get; set; } = new List<Dosage>();
    }
}
