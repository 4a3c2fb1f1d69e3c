using NorvoTix.Common.UnitsCalc.Models;
using System.Collections.Generic;
using System.Linq;

namespace NorvoTix.Common.UnitsCalc
{
    /// <summary>
    /// Lazy holder for unit tables loaded from UMKB with locale "ru". A failed load leaves the
    /// table null, so the next property read tries again.
    /// </summary>
    public static class Cache
    {
        private static Dictionary<string, complexUnit> _derivative;
        private static Dictionary<string, List<complexUnit>> _complex;

        /// <summary>
        /// Touching both properties here loads both tables on first use of the class. An exception
        /// thrown while loading leaves the table null, so the next property read tries again.
        /// </summary>
        static Cache()
        {
            try
            {
                _ = Derivative;
                _ = Complex;
            }
            catch { }
        }

        /// <summary>
        /// Derived units relative to primary
        /// </summary>
        public static Dictionary<string, complexUnit> Derivative
        {
            get
            {
                if (_derivative == null)
                {
                    CreateDerivative();
                }
                return _derivative;
            }
        }

        /// <summary>
        /// Complex units
        /// </summary>
        public static Dictionary<string, List<complexUnit>> Complex
        {
            get
            {
                if (_complex == null)
                {
                    CreateComplexAsync();
                }
                return _complex;
            }
        }

        /// <summary>
        /// Maps each derived unit id to its primary unit id and the factor for that unit. The first
        /// occurrence of an id wins, and later duplicates are dropped.
        /// </summary>
        private static void CreateDerivative()
        {
            var answer = Methods.GetDerivativeUnitsAsync("ru");
            // A non-200 alert or an empty result leaves _derivative null, so converters see a
            // missing cache rather than an empty one.
            if (answer == null || answer.units == null || answer.units.Count == 0 || (answer.alert != null && answer.alert.Code != "200"))
            {
                return;
            }

            // Filled before it is published, so a concurrent reader never sees a half-filled table.
            var derivative = new Dictionary<string, complexUnit>();

            foreach (var i in answer.units)
            {
                if (i.Value == null)
                {
                    continue;
                }

                foreach (var j in i.Value)
                {
                    if (string.IsNullOrEmpty(j.id))
                    {
                        continue;
                    }

                    if (derivative.ContainsKey(j.id))
                    {
                        continue;
                    }

                    // The stored id is the primary unit (the outer key), not the derived unit
                    // itself.
                    derivative.Add(j.id, new complexUnit
                    {
                        id = i.Key,
                        value = j.value
                    });
                }
            }
            _derivative = derivative;
        }

        private static void CreateComplexAsync()
        {
            // Blocks on the async call with .Result despite the method name.
            var answer = Methods.GetComplexUnitsAsync("ru", null).Result;
            if (answer == null || answer.units == null || answer.units.Count == 0 || (answer.alert != null && answer.alert.Code != "200"))
            {
                return;
            }

            // Only entries with more than one unit are kept; a null list is skipped.
            _complex = answer.units.Where(x => x.Value != null && x.Value.Count > 1).ToDictionary(x => x.Key, x => x.Value);
        }
    }
}
