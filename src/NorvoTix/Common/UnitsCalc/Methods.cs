using NorvoTix.Common.UnitsCalc.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UMKBCoreAPI.Models.Api.Requests.Umkb;
using UMKBCoreAPI.Models.Api.Responses.Shared;
using UMKBCoreAPI.Models.Api.Responses.Umkb;

namespace NorvoTix.Common.UnitsCalc
{
    /// <summary>
    /// Reads the unit tables from the unit branches of UMKB. Each unit's value rows say what it is:
    /// one row (Id1, Value1) makes a derived unit, primary = value / Value1 (a primary unit has a
    /// row to itself with 1); several rows make a complex unit whose parts are, in order, dose,
    /// count and duration.
    /// </summary>
    public static class Methods
    {
        /// <summary>
        /// Derived units grouped by their primary unit: units[primary] holds { id = unit, value = factor }.
        /// </summary>
        public static AnswerUnits GetDerivativeUnitsAsync(string locale)
        {
            AnswerUnits answer = new AnswerUnits();
            var graph = CoreApi.UmkbApi.Umkb.GetSemanticBigId(UnitBranches(locale));
            foreach (var rows in UnitRows(graph, answer).Where(x => x.Count == 1))
            {
                string primary = rows[0].Id1.ToString();
                if (!answer.units.ContainsKey(primary))
                {
                    answer.units.Add(primary, new List<complexUnit>());
                }
                answer.units[primary].Add(new complexUnit { id = rows[0].MasterId.ToString(), value = rows[0].Value1 });
            }
            return answer;
        }

        /// <summary>
        /// Complex units: units[unit] holds its parts { id = Id1, value = Value1 } in order. A filter,
        /// when given, keeps only the unit ids it holds.
        /// </summary>
        public static async Task<AnswerUnits> GetComplexUnitsAsync(string locale, HashSet<string> filter = null)
        {
            AnswerUnits answer = new AnswerUnits();
            var graph = await CoreApi.UmkbApi.UmkbAsync.GetSemanticBigId(UnitBranches(locale));
            foreach (var rows in UnitRows(graph, answer).Where(x => x.Count > 1))
            {
                string unit = rows[0].MasterId.ToString();
                if (filter == null || filter.Contains(unit))
                {
                    answer.units[unit] = rows.Select(x => new complexUnit { id = x.Id1.ToString(), value = x.Value1 }).ToList();
                }
            }
            return answer;
        }

        private static RequestGetSemanticBigId UnitBranches(string locale)
        {
            return new RequestGetSemanticBigId()
            {
                LibId = new List<string>() { "560000387", "560000132" }, //Единицы измерения | сложные единицы измерения
                Lib = Consts.Units.lib,
                Level = new List<ushort>() { 1050, 1051 },
                Deep = 10,
                Locale = locale,
                IsForcedDefaultLocale = true,
                Route = 0
            };
        }

        /// <summary>
        /// The value rows of every unit in the graph, one list per unit. A non-200 alert from UMKB is
        /// handed on in answer.alert, with no rows.
        /// </summary>
        private static List<List<ValueRow>> UnitRows(ResponseGetSemanticBigId graph, AnswerUnits answer)
        {
            if (graph.Alert != null && graph.Alert.Code != "200")
            {
                answer.alert = graph.Alert;
                return new List<List<ValueRow>>();
            }
            var values = CoreApi.UmkbApi.Umkb.GetValue(new RequestKeyLibIds()
            {
                BigIds = graph.Graph.Where(x => x.IdB != 0).Select(x => x.IdB).Distinct().ToList(),
                ResponseTypeID = UMKBCoreAPI.Models.Enums.ResponseTypeID.asObject
            });
            if (values.Alert != null && values.Alert.Code != "200")
            {
                answer.alert = values.Alert;
                return new List<List<ValueRow>>();
            }
            return values.Result?.Where(x => x != null && x.Count > 0).ToList() ?? new List<List<ValueRow>>();
        }
    }
}
