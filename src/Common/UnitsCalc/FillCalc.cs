using NorvoTix.Common.UnitsCalc.Models;
using NorvoTix.Common.Drugs.Models;
using System.Collections.Generic;

namespace Common.UnitsCalc
{
    /// <summary>
    /// Вычислялка с заполнением Сalc
    /// </summary>
    public static class FillCalc
    {
        /// <summary>
        /// Заполняет расчетные поля по дозировке.
        /// Расчетные поля изменяются в оригинальном объекте
        /// </summary>
        /// <param name="drugs">Препараты для обработки</param>
        /// <returns>Препараты расчеты которых были выполнены</returns>
        public static List<Drug> FromDosage(List<Drug> drugs)
        {
            // Null or empty input is returned as it is. Otherwise the same list is returned, with
            // its items changed in place.
            if (drugs == null || drugs.Count == 0)
            {
                return drugs;
            }
            int count = drugs.Count;
            for (int i = 0; i < count; i++)
            {
                //Дозы препарата - если нет этого объекта, то нет смысла по остальным двум проходиться
                if (drugs[i].dosage != null && drugs[i].dosage.dosage != null && drugs[i].dosage.dosage.Count != 0)
                {
                    //Если необходимо создать объект Calc
                    if (drugs[i].calc == null)
                    {
                        drugs[i].calc = new NorvoTix.Common.Drugs.Models.Calc();
                    }

                    //Если в объекте Calc заполнены поля по дозировкам, то не вычисляем их заново
                    if (drugs[i].calc.dosage == null || drugs[i].calc.dosage.Count==0)
                    {
                        drugs[i].calc.dosage = new List<double>();

                        //проходимся по объекту Дозы
                        foreach (var d in drugs[i].dosage.dosage)
                        {
                            // Doses without a number are skipped, so calc.dosage can hold fewer
                            // entries than dosage.dosage.
                            if (!d.value_1.HasValue)
                            {
                                continue;
                            }
                            double original = (double)d.value_1;
                            string unit = d.id_1;
                            //Перепривязки из ювкса
                            if ("99"== unit)
                            {
                                // Unit 99 is replaced by 250 and the value is multiplied by ten
                                // before any lookup, so 3 becomes 30.
                                unit = "250";
                                original *= 10;
                            }
                            //Приверяем существует ли запись сложной единицы измерения для численного значения
                            if (!string.IsNullOrEmpty(unit))
                            {
                                //Если это сложная единица измерения заполняем // [0]-> dosage, [1]-> count, [2]-> duration
                                if (Cache.Complex.ContainsKey(unit))
                                {
                                    // Cache keeps only lists with two or more parts. Part 0 is the
                                    // dose unit, part 1 the count and part 2 the duration.
                                    List<complexUnit> cunit = Cache.Complex[unit];

                                    //Заполняем поле дозировка
                                    complexUnit p = Converter.ToPrimary(original, cunit[0].id);
                                    // The dose number is taken as being in part 0's unit, not in
                                    // the complex unit itself.
                                    drugs[i].calc.dosage.Add((double)p.value);
                                    drugs[i].calc.dosageBaseUnit = p.id;
                                    drugs[i].calc.dosageUnit = cunit[0].id;

                                    //если поле кол-во не заполнено, то заполняем
                                    if (string.IsNullOrEmpty(drugs[i].calc.countBaseUnit))
                                    {
                                        // Count is set by the first dose that fills countBaseUnit.
                                        // Later doses of the same drug keep it.
                                        complexUnit p1 = Converter.ToPrimary((double)cunit[1].value, cunit[1].id);
                                        drugs[i].calc.count = p1.value;
                                        drugs[i].calc.countBaseUnit = p1.id;
                                        drugs[i].calc.countUnit = cunit[1].id;
                                    }

                                    //Если еще не добавили в расчет Cut для сложной единицы измерения длительности, то его дорасчитываем
                                    if (cunit.Count > 2 && string.IsNullOrEmpty(drugs[i].calc.durationUnit))
                                    {
                                        // Runs only for complex units with a third part and while
                                        // durationUnit is still empty.
                                        complexUnit p2 = Converter.ToPrimary((double)cunit[2].value, cunit[2].id);
                                        drugs[i].calc.durationCount = p2.value;
                                        drugs[i].calc.durationUnit = p2.id;
                                    }
                                }
                                else//Если не сложная
                                {
                                    //Заполняем дозировку, если по дозировкам не было записи
                                    complexUnit p = Converter.ToPrimary(original, unit);

                                    // Every dose overwrites the dosage unit fields, so the last
                                    // dose processed decides them.
                                    drugs[i].calc.dosage.Add((double)p.value);
                                    drugs[i].calc.dosageBaseUnit = p.id;
                                    drugs[i].calc.dosageUnit = unit;
                                    //если в объекте нет данных за основу расчета количества, то заполняем его

                                    if (string.IsNullOrEmpty(drugs[i].calc.countBaseUnit))
                                    {
                                        // A count base unit is derived from the dose's primary
                                        // unit only for the listed ids. Any other id leaves
                                        // countBaseUnit empty, so a later dose may still set it.
                                        switch (p.id)
                                        {
                                            case "42":
                                                drugs[i].calc.countBaseUnit = "342";
                                                drugs[i].calc.countUnit = "342";
                                                break;
                                            case "250":
                                                drugs[i].calc.countBaseUnit = "168";
                                                break;
                                            case "112":
                                                drugs[i].calc.countBaseUnit = "168";
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            return drugs;
        }


    }
}
