/*
 * Parses a free-text dosage such as "500мг/5мл" into numbers and unit ids. ParseAsync turns a
 * leading percent into milligrams per millilitre and splits on '/' into dosage, divisor and
 * duration parts. ParseDVK and SplitValAndUnit then split each part on '+'. All unit texts are
 * resolved to concept ids in one reference-service search. Dosage and divisor values are brought
 * to primary units with Converter.ToPrimary, and each dosage is divided by the divisor.
 * ParseForMisAsync then swaps the unit ids in the answer for display names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorvoTix.Common.UnitsCalc;
using NorvoTix.Common.UnitsCalc.Models;
using UMKBCoreAPI.Models.Api.Requests.Anj;
using UMKBCoreAPI.Models.Api.Responses.Anj;

namespace Common.UnitsCalc
{
    /// <summary>
    /// Формализатор дозировок
    /// </summary>
    public static class FormalizeDosage
    {
        public static async System.Threading.Tasks.Task<AnswerMisDosage> ParseForMisAsync(MisParseRequest request)
        {
            // A null or empty fpdosage yields an answer with an empty dosage list and no ids set,
            // so none of the lookups below run.
            AnswerMisDosage response = await ParseAsync(request.fpdosage, request.lang);

            // An id above zero means the unit text parsed as an unsigned integer. The short name
            // is preferred, and an empty name leaves the id string in the field.
            if (response.dosage_unit_id > 0)
            {
                NorvoTix.Common.Cache.ResponseName dosageunit = NorvoTix.Common.Cache.GetUnit(response.dosage_unit_id, request.lang);
                if (!string.IsNullOrEmpty(dosageunit.value))
                {
                    if (string.IsNullOrEmpty(dosageunit.valueshort))
                        response.dosage_unit = dosageunit.value;
                    else
                        response.dosage_unit = dosageunit.valueshort;
                }
            }

            // use_calc_unit holds raw text when the divisor unit was not recognised; its id then
            // stays zero and the text is kept.
            if (response.use_calc_unit_id > 0)
            {
                NorvoTix.Common.Cache.ResponseName calc_unit = NorvoTix.Common.Cache.GetUnit(response.use_calc_unit_id, request.lang);
                if (!string.IsNullOrEmpty(calc_unit.value))
                {
                    if (string.IsNullOrEmpty(calc_unit.valueshort))
                        response.use_calc_unit = calc_unit.value;
                    else
                        response.use_calc_unit = calc_unit.valueshort;
                }
            }

            // A raw duration text that is itself a number also sets this id, so it is looked up as
            // a unit id too.
            if (response.use_duration_unit_id > 0)
            {
                NorvoTix.Common.Cache.ResponseName duration_unit = NorvoTix.Common.Cache.GetUnit(response.use_duration_unit_id, request.lang);
                if (!string.IsNullOrEmpty(duration_unit.value))
                {
                    if (string.IsNullOrEmpty(duration_unit.valueshort))
                        response.use_duration_unit = duration_unit.value;
                    else
                        response.use_duration_unit = duration_unit.valueshort;
                }
            }

            return response;
        }


        public static async System.Threading.Tasks.Task<AnswerMisDosage> ParseAsync(string dosagestring, string locale)
        {
            // The dosage list is created first so callers can read it even after an early return.
            AnswerMisDosage response = new AnswerMisDosage();
            response.dosage = new List<double>();
            if (string.IsNullOrEmpty(dosagestring))
            {
                return response;
            }

            // Only outer whitespace is trimmed here; inner spaces are dropped later by
            // SplitValAndUnit, which ignores them.
            dosagestring = dosagestring.Trim();
            string[] percentParts = dosagestring.Split(new Char[] { '%' });
            // Only text before the first '%' that parses as a number counts, and everything after
            // the '%' is discarded. Example: "2%" gives "20мг/мл", taking 1% as 10 per ml.
            if (percentParts.Length > 1 && double.TryParse(percentParts[0], out double perc))
            {
                dosagestring = string.Format("{0}мг/мл", perc * 10);
            }
            // At most three slash parts are read. With four or more, the switch matches no case,
            // nothing is parsed and an almost empty answer comes back.
            string[] parts = dosagestring.Split(new Char[] { '/' });
            List<(double? value, string unit)> dosage = null;
            List<(double? value, string unit)> calc = null;
            List<(double? value, string unit)> time = null;
            // searchnames collects each unit text once for a single batched search. namesoriginal
            // then maps each recognised text to its concept id; values with unrecognised texts are
            // skipped below.
            HashSet<string> searchnames = new HashSet<string>();
            Dictionary<string, string> namesoriginal = new Dictionary<string, string>();
            switch (parts.Length)
            {
                case 1:
                    ParseDVKresult answ = ParseDVK(parts[0]);
                    dosage = answ.result;
                    searchnames.UnionWith(answ.unitnames);
                    break;
                case 2:
                    answ = ParseDVK(parts[0]);
                    dosage = answ.result;
                    searchnames.UnionWith(answ.unitnames);
                    answ = ParseDVK(parts[1]);
                    calc = answ.result;
                    searchnames.UnionWith(answ.unitnames);
                    break;
                case 3:
                    answ = ParseDVK(parts[0]);
                    dosage = answ.result;
                    searchnames.UnionWith(answ.unitnames);
                    answ = ParseDVK(parts[1]);
                    calc = answ.result;
                    searchnames.UnionWith(answ.unitnames);
                    //На первый взгляд это бессмысленно, но если в исходной строке встретятся другие знаки кроме 1,2,3 то нужно будет обработать и их 
                    answ = ParseDVK(parts[2]);
                    time = answ.result;
                    searchnames.UnionWith(answ.unitnames);
                    break;
            }

            // A number with no unit, such as "5", never reaches response.dosage. Its empty unit
            // text is never searched and so never becomes a key of namesoriginal.
            if (searchnames.Count > 0)
            {
                List<string> searchnames_l = searchnames.ToList();
                //отправить в ЮВКС запрос о нахождении всех единиц измерения
                int counter = searchnames_l.Count;
                // The texts go in the order of searchnames_l, and the loop below pairs result i
                // with text i by that same order.
                ResponseSearchConceptList namesc = await NorvoTix.Common.CoreApi.UmkbApi.AnjAsync.SearchConceptList(new RequestSearchConceptList()
                {
                    Key = Constants.Keys.ConceptList,
                    Chain = 1,
                    Deep = 1,
                    Greedy = 1,
                    Secondary = 0,
                    Texts = searchnames_l,
                    Libs = Consts.Units.lib,
                    Locale = locale
                });
                if (namesc.Alert != null && namesc.Alert.Code != "200")
                {
                    response.alert = namesc.Alert;
                    response.alert.Message = "Umkb.SearchConceptList: " + response.alert.Message;
                    return response;
                }

                // Because pairing is by position, a result list of any other length cannot be
                // matched to the texts and is refused.
                if (namesc.Result != null && namesc.Result.Count == counter)
                {

                    for (int i = 0; i < counter; i++)
                    {
                        if (namesc.Result[i] != null && namesc.Result[i].Count > 0)
                        {
                            // Only the first match of each text is used.
                            string nameid = namesc.Result[i][0].Id.ToString();
                            // Several texts can resolve to one concept; namesoriginal maps each
                            // written text to its id.
                            if (!namesoriginal.ContainsKey(searchnames_l[i]))
                            {
                                namesoriginal.Add(searchnames_l[i], nameid);
                            }
                        }
                    }
                }
                else
                {
                    // Any alert object here can only be null or carry code 200, since other codes
                    // returned above. It is reused with a new message; otherwise a new 500 alert
                    // is made.
                    response.alert = namesc.Alert ?? new UMKBCoreAPI.Models.Api.Responses.Alert() { Code = "500", Level = "error" };
                    response.alert.Message = "Common.FormalizeDosage.ParseAsync: Umkb.SearchConceptList returned an invalid result";
                    return response;
                }
            }
            int tmpdosagecount = 0;
            //заполним числитель дозировки
            if (dosage != null && dosage.Count > 0)
            {
                tmpdosagecount = dosage.Count;
                // ParseDVK stores terms last to first, so walking backwards restores the written
                // order. Example: "250+500мг" is stored as (500,мг),(250,мг) and yields 250 then
                // 500 in primary units, if мг is recognised.
                for (int i = tmpdosagecount - 1; i >= 0 ; i--)
                {
                    if (namesoriginal.ContainsKey(dosage[i].unit))
                    {
                        // The value is never null here, since ParseDVK replaces a missing number
                        // with 1.
                        complexUnit p = Converter.ToPrimary((double)dosage[i].value, namesoriginal[dosage[i].unit]);
                        response.dosage.Add((double)p.value);
                        // This is overwritten on every term, so with mixed units only the primary
                        // id of the last written recognised term remains.
                        response.dosage_unit = p.id;

                        if (uint.TryParse(p.id, out uint intdosageunit))
                        {
                            response.dosage_unit_id = intdosageunit;
                        }
                        

                    }
                    
                }
                // Reset to the count of converted values, which can be fewer than the parsed
                // terms. The division loop below must not run past it.
                tmpdosagecount = response.dosage.Count;
            }
            if (calc != null && calc.Count > 0)
            {
                //делить будем на значение расчетного объема

                if (namesoriginal.ContainsKey(calc[0].unit))
                {
                    // calc[0] is the last written term of the divisor part, and any other terms
                    // are ignored. It is replaced by its primary value and id, so the division and
                    // use_calc_unit use the converted form. An unrecognised unit keeps its raw
                    // value and text.
                    complexUnit p = Converter.ToPrimary((double)calc[0].value, namesoriginal[calc[0].unit]);
                    calc[0] = (p.value, p.id);
                    if (uint.TryParse(p.id, out uint intcalcunit))
                    {
                        response.use_calc_unit_id = intcalcunit;
                    }   
                    
                }

                // Division is done in decimal. A divisor of 0 makes the decimal division throw,
                // and a value outside decimal range throws on conversion. Neither is caught in
                // this method.
                decimal count = Convert.ToDecimal(calc[0].value);
                //если делитель 1 то ничего не делаем
                if (count != 1)
                {
                    for (int i = 0; i < tmpdosagecount; i++)
                    {
                        // Example: a dosage of 500 with a divisor of 5 becomes 100 per one divisor
                        // unit.
                        response.dosage[i] = Convert.ToDouble(Convert.ToDecimal(response.dosage[i]) / count);
                    }
                }
                
                // Set whenever the divisor part has a term, even if its unit was not recognised.
                response.use_calc = 1;

                response.use_calc_unit = calc[0].unit;
            }
            if (time != null && time.Count > 0)
            {
                //время не дополняем. если не указали значит 1
                response.use_duration = time[0].value;
                // Duration is never converted to a primary unit. A recognised unit text sets
                // use_duration_unit_id to its id; otherwise only a raw text that is a number does.
                if (namesoriginal.ContainsKey(time[0].unit))
                {
                    // This holds the concept id string, which ParseForMisAsync later replaces with
                    // a name.
                    response.use_duration_unit = namesoriginal[time[0].unit];
                    if (uint.TryParse(response.use_duration_unit, out uint intdurationunit))
                    {
                        response.use_duration_unit_id = intdurationunit;
                    }

                }
                else
                {
                    // The raw text is lower-cased only when its term had a number, because
                    // SplitValAndUnit lower-cases only parsed results.
                    response.use_duration_unit = time[0].unit;
                    if (uint.TryParse(time[0].unit, out uint intdurationunit))
                    {
                        response.use_duration_unit_id = intdurationunit;
                    }
                }

            }
            return response;
        }

        /// <summary>
        /// Разделение строки из дозировки или какой-либо другой строки с ЕИ по разделителю +
        /// </summary>
        /// <param name="args">Строка для обработки</param>
        /// <returns></returns>
        static ParseDVKresult ParseDVK(string args)
        {
            // An empty part (a blank string or an empty slash part) has no values and no units.
            if (string.IsNullOrEmpty(args))
            {
                return new ParseDVKresult();
            }
            ParseDVKresult response = new ParseDVKresult();
            // Terms are read last to first, so a unit written once at the end is copied back to
            // earlier bare numbers. Example: "250+500мг" gives (500,"мг") then (250,"мг"), and
            // result keeps that reversed order.
            string[] v = args.Split(new Char[] { '+' });
            int len = v.Length - 1;
            string prevunit = string.Empty;
            for (int i = len; i >= 0; i--)
            {
                // Empty terms, as in "1++2", are skipped.
                if (!string.IsNullOrEmpty(v[i]))
                {
                    (double? value, string unit) onedval = SplitValAndUnit(v[i]);
                    //заполняем value. можно было-бы предусмотреть случай, когда unit заполнен, а значений нет. 
                    // но решил, что это неверный вариант, так как это будет не единица измерения, а единица счета
                    if (!onedval.value.HasValue)
                    {
                        // A bare unit such as "мг" therefore counts as 1 of that unit.
                        onedval.value = 1;
                    }
                    //заполняем ед. измерения, если в текущем элементе единица измерения не указана, то берем с предыдущего элемента как правильность
                    // незаполненных данных по единице измерения
                    if (string.IsNullOrEmpty(onedval.unit))
                    {
                        // A bare number with no unit anywhere to its right gets an empty unit, and
                        // ParseAsync later drops it.
                        onedval.unit = prevunit;
                        if (!string.IsNullOrEmpty(prevunit))
                        {
                            response.unitnames.Add(prevunit);
                        }
                    }
                    else
                    {
                        prevunit = onedval.unit;
                        response.unitnames.Add(prevunit);
                    }
                    response.result.Add(onedval);
                }

            }
            return response;
        }

        /// <summary>
        /// Разделение строки на числовое значение и единицу измерения
        /// используется, когда числовое значение пишется как 20мг...
        /// если написали 20 мг, то работает стринг.спит (лишние пробелы отрезать обязательно)
        /// </summary>
        /// <param name="unsplitData">Строка со значениями для обработки</param>
        static (double? value, string unit) SplitValAndUnit(string unsplitData)
        {
            // Digits before the first letter form the number, while digits after it join the unit.
            // Spaces and other symbols are dropped, so "20 мг" and "20мг" both give (20,"мг").
            string firstNumber = string.Empty;
            string unit = string.Empty;


            foreach (char c in unsplitData)
            {
                if (char.IsDigit(c))
                {

                    if (string.IsNullOrEmpty(unit))
                    {
                        firstNumber += c.ToString();
                    }
                    else
                    {
                        unit += c.ToString();
                    }
                }
                else if (char.IsLetter(c))
                {
                    unit += c.ToString();
                }
                else if (c == ',' || c == '.')
                {
                    if (string.IsNullOrEmpty(unit))
                    {
                        // Both '.' and ',' become ',' here, so whether "2.5" parses as 2.5 depends
                        // on the current culture's decimal separator, which double.TryParse uses.
                        firstNumber += ",";
                    }
                    else
                    {
                        unit += c.ToString();
                    }
                }
            }
            // No digits before the unit, or a number that does not parse, gives a null value;
            // ParseDVK then uses 1. Only a parsed result has its unit lower-cased.
            if (double.TryParse(firstNumber, out var first))
            {
                return (first, unit.ToLower());
            }
            return (null, unit);
        }

        public class dosagetmp
        {
            public string value { get; set; }
            public string unit { get; set; }
        }

        /// <summary>
        /// Output of ParseDVK: result holds (value, unit) pairs with the last term first, and
        /// unitnames holds the distinct non-empty unit texts for the batched search.
        /// </summary>
        private class ParseDVKresult
        {
            public List<(double? value, string unit)> result = new List<(double? value, string unit)>();
            public HashSet<string> unitnames = new HashSet<string>();
        }
    }
}
