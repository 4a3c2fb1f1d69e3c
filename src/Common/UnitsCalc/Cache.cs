using NorvoTix.Common.UnitsCalc;
using NorvoTix.Common.UnitsCalc.Models;
using System.Collections.Generic;
using System.Linq;

namespace Common.UnitsCalc
{
    /// <summary>
    /// Семантика UnitsCalc
    /// </summary>
    public static class Cache
    {
        #region переменные для хранения локального кэша

        private static Dictionary<string, complexUnit> _derivative;
        private static Dictionary<string, List<complexUnit>> _complex;

        #endregion

        /// <summary>
        /// Reading both properties here loads both caches when the class is first used, so later
        /// reads rarely call the reference service. A load that throws leaves its cache null, so
        /// the next read retries it.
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
        /// Данные по производным физическим величинам из UMKB
        /// </summary>
        public static Dictionary<string, complexUnit> Derivative
        {
            get
            {
                // A failed load leaves the field null, so every later read retries the request
                // instead of keeping the failure.
                if (_derivative == null)
                {
                    CreateDerivative();
                }

                return _derivative;
            }
        }

        /// <summary>
        /// Данные по сложным единицам измерения из UMKB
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

        #region работа через UMKB

        /// <summary>
        /// Забирает, обрабатывает и сохраняет данные о производных единицах из UMKB
        /// </summary>
        private static void CreateDerivative()
        {
            AnswerUnits response = Methods.GetDerivativeUnitsAsync("ru");
            // A missing, empty or non-200 answer leaves the cache null. Converter methods then
            // throw on every call until a later read loads it.
            if (response == null || response.units == null || response.units.Count == 0 || (response.alert != null && response.alert.Code != "200"))
            {
                return;
            }
            // Filled before it is published, so a concurrent reader never sees a half-filled cache.
            var derivative = new Dictionary<string, complexUnit>();
            foreach (var id in response.units)
            {
                if (id.Value == null)
                {
                    continue;
                }
                foreach (var unit in id.Value)
                {
                    // The first mapping seen for a unit id wins. Later duplicates and blank ids
                    // are dropped.
                    if (string.IsNullOrEmpty(unit.id) || derivative.ContainsKey(unit.id))
                    {
                        continue;
                    }
                    // The key is the derived unit. The stored id is its group key, the primary
                    // unit, and value is the factor used by Converter: primary = derived / value.
                    derivative.Add(unit.id, new complexUnit() { id = id.Key, value=unit.value});
                }
            }
            _derivative = derivative;
        }

        private static void CreateComplexAsync()
        {
            // Blocks on the task because property getters are synchronous.
            AnswerUnits response = Methods.GetComplexUnitsAsync("ru").Result;
            if (response == null || response.units == null || response.units.Count == 0 || (response.alert != null && response.alert.Code != "200"))
            {
                return;
            }
            // Only lists with more than one part are kept, and null lists are skipped. Every stored
            // entry therefore has indexes 0 and 1, which FillCalc reads without checking.
            _complex = response.units.Where(x => x.Value != null && x.Value.Count > 1).ToDictionary(x => x.Key, x => x.Value);

        }


        #endregion

    }
}
