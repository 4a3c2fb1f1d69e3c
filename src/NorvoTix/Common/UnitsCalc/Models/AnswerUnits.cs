/*
 * Collects unit data keyed by string: per-key complexUnit lists, per-key reference sets, a
 * unitpharm set and two name maps, plus a success alert. The copy constructor builds new
 * collections, so later edits to the copy leave the source untouched.
 */
using System.Collections.Generic;
using System.Linq;
using NorvoTix.Common.General.Models;
using UMKBCoreAPI.Models.Api.Responses;

namespace NorvoTix.Common.UnitsCalc.Models
{
    public class AnswerUnits
    {
        public Alert alert { get; set; } = new Alert(){Code = "200", Level = "success"};
        public AnswerUnits()
        {
            units = new Dictionary<string, List<complexUnit>>();
            unitrefs = new Dictionary<string, HashSet<string>>();
            unitpharm = new HashSet<string>();
            names = new Dictionary<string, string>();
            nameshort = new Dictionary<string, string>();
        }
        /// <summary>
        /// The alert is not copied; the copy gets a fresh success alert from the property
        /// initializer.
        /// </summary>
        public AnswerUnits(AnswerUnits answerUnits)
        {
            // Each complexUnit is recreated from its action, id and value, so the lists share no
            // element objects with the source.
            units = answerUnits.units.ToDictionary(t => t.Key, t => new List<complexUnit>(t.Value.Select(x => new complexUnit(){action = x.action, id = x.id, value = x.value})));
            unitrefs = answerUnits.unitrefs.ToDictionary(t => t.Key, t => new HashSet<string>(t.Value));
            unitpharm = new HashSet<string>(answerUnits.unitpharm);
            names = new Dictionary<string, string>(answerUnits.names);
            nameshort = new Dictionary<string, string>(answerUnits.nameshort);
        }
        public Dictionary<string, List<complexUnit>> units { get; set; }
        public Dictionary<string, HashSet<string>> unitrefs { get; set; }
        public HashSet<string> unitpharm { get; set; }
        public Dictionary<string, string> names { get; set; }
        public Dictionary<string, string> nameshort { get; set; }
    }
}
