/*
 * Converts values between units through Cache.Derivative, which maps a unit id to a primary unit
 * id and a factor: ToPrimary divides by the factor and FromPrimary multiplies by it. The plain
 * pair passes unknown units through unchanged. The Verify pair instead returns an entry carrying
 * only an alert, and Simple uses it to reject ids that cannot be converted. SimpleMisAsync first
 * resolves written unit names to concept ids through the reference service, runs Simple on those
 * ids, then replaces the ids in the answer with display names.
 */
using NorvoTix.Common.UnitsCalc;
using NorvoTix.Common.UnitsCalc.Models;
using System;
using System.Collections.Generic;
using UMKBCoreAPI.Models.Api.Requests.Anj;
using UMKBCoreAPI.Models.Api.Responses;
using UMKBCoreAPI.Models.Api.Responses.Anj;

namespace Common.UnitsCalc
{
    /// <summary>
    /// Математика реность
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// Приведение единицы измерения к основной значимости
        /// </summary>
        /// <param name="value">Значение</param>
        /// <param name="unit">Текущая единица измерения</param>
        /// <returns>Основное значение и ЕИ которой соотвествует</returns>
        public static complexUnit ToPrimary(double value, string unit)
        {
            // Reading Cache.Derivative retries the load while it is null, so this throws only when
            // that retry also yields nothing. A null unit makes the ContainsKey call below throw,
            // because Dictionary rejects null keys.
            if (Cache.Derivative == null)
            {
                throw new Exception("Cache.Derivative: Units not received from UMKB");
            }
            //проверка у производных единиц
            if (Cache.Derivative.ContainsKey(unit))
            {
                // An entry with a null factor or an empty primary id is treated like an unknown
                // unit. Example: an entry with primary "P" and factor 1000 turns 5 into 0.005 with
                // id "P".
                if (Cache.Derivative[unit].value != null && !string.IsNullOrEmpty(Cache.Derivative[unit].id))
                {
                    return new complexUnit()
                    {
                        id = Cache.Derivative[unit].id,
                        value = value / (double)Cache.Derivative[unit].value
                    };
                }
                return new complexUnit() { value = value, id = unit };
            }
            // A unit absent from the cache keeps its value and id, so callers cannot tell this
            // pass-through from a conversion by factor 1.
            return new complexUnit() { value = value, id = unit };
        }

        /// <summary>
        /// Same lookup and arithmetic as ToPrimary, but a unit that cannot be converted yields an
        /// entry built with just a fresh alert and no value or id. Callers detect this by testing
        /// alert for null.
        /// </summary>
        public static complexUnit ToPrimaryVerify(double value, string unit)
        {
            if (Cache.Derivative == null)
            {
                throw new Exception("Cache.Derivative: Units not received from UMKB");
            }
            //проверка у производных единиц
            if (Cache.Derivative.ContainsKey(unit))
            {
                if (Cache.Derivative[unit].value != null && !string.IsNullOrEmpty(Cache.Derivative[unit].id))
                {
                    return new complexUnit()
                    {
                        id = Cache.Derivative[unit].id,
                        value = value / (double)Cache.Derivative[unit].value
                    };
                }
                // A listed unit with no usable factor or primary id is rejected here, as is an
                // unlisted unit below.
                return new complexUnit() { alert = new Alert() };
            }
            return new complexUnit() { alert = new Alert() };
        }

        /// <summary>
        /// Приведение значения из основной единицы измерения к целевой
        /// </summary>
        /// <param name="value">Значение</param>
        /// <param name="unit">Текущая единица измерения</param>
        /// <returns>Основное значение и ЕИ которой соотвествует</returns>
        public static complexUnit FromPrimary(double value, string unit)
        {
            // Inverse of ToPrimary: the result carries the requested unit as its id, not the
            // primary. The caller must pass a value already in that unit's primary. Example: 0.005
            // with factor 1000 gives 5.
            if (Cache.Derivative == null)
            {
                throw new Exception("Cache.Derivative: Units not received from UMKB");
            }
            if (Cache.Derivative.ContainsKey(unit))
            {
                if (Cache.Derivative[unit].value != null && !string.IsNullOrEmpty(Cache.Derivative[unit].id))
                {
                    return new complexUnit()
                    {
                        id = unit,
                        value = value * (double)Cache.Derivative[unit].value
                    };
                }
                return new complexUnit() { value = value, id = unit };
            }
            return new complexUnit() { value = value, id = unit };
        }

        /// <summary>
        /// Verifying form of FromPrimary, with the same alert-only result as ToPrimaryVerify for a
        /// unit it cannot convert.
        /// </summary>
        public static complexUnit FromPrimaryVerify(double value, string unit)
        {
            if (Cache.Derivative == null)
            {
                throw new Exception("Cache.Derivative: Units not received from UMKB");
            }
            if (Cache.Derivative.ContainsKey(unit))
            {
                if (Cache.Derivative[unit].value != null && !string.IsNullOrEmpty(Cache.Derivative[unit].id))
                {
                    return new complexUnit()
                    {
                        id = unit,
                        value = value * (double)Cache.Derivative[unit].value
                    };
                }
                return new complexUnit() { alert = new Alert() };
            }
            return new complexUnit() { alert = new Alert() };
        }

        /// <summary>
        /// Пересчет единиц измерения
        /// </summary>
        /// <param name="request">Запрос</param>
        /// <returns></returns>
        public static AnswerSimple Simple(RequestConvert request)
        {
            // The request value and unit are echoed before any check, so even a failed conversion
            // returns them.
            AnswerSimple response = new AnswerSimple();
            response.originalvalue = request.value;
            response.originalunit = request.originalunit;
            // request.value is cast to double, so a null value throws here. SimpleMisAsync checks
            // for null before it calls this method.
            complexUnit conv = ToPrimaryVerify((double)request.value, request.originalunit);
            // Only a null alert counts as success; the Verify methods set no alert on a successful
            // conversion.
            if (conv.alert != null)
            {
                response.alert.Code = "404";
                response.alert.Message = "Common.UnitsCalc.Convert.Simple: Primary unit not found";
                response.alert.Level = "error";
                return response;
            }
            // The base value and unit stay in the answer even when a later step fails.
            response.basevalue = conv.value;
            response.baseunit = conv.id;
            // The same-quantity check that follows indexes Cache.Derivative by targetunit without
            // a guard. That is possible only because this call has already confirmed the key
            // exists.
            conv = FromPrimaryVerify((double)conv.value, request.targetunit);
            if (conv.alert != null)
            {
                response.alert.Code = "404";
                response.alert.Message = "Common.UnitsCalc.Convert.Simple: Target unit not found";
                response.alert.Level = "error";
                return response;
            }
            // A target with another primary unit (mass to volume, say) has no conversion.
            if (Cache.Derivative[request.targetunit].id != response.baseunit)
            {
                response.alert.Code = "400";
                response.alert.Message = "Common.UnitsCalc.Convert.Simple: Units of different quantities";
                response.alert.Level = "error";
                return response;
            }
            // Example: 5 in unit A with factor 1000 gives base 0.005. Unit B, of the same primary
            // with factor 100, then gives 0.5.
            response.targetvalue = conv.value;
            response.targetunit = conv.id;
            return response;
        }
        /// <summary>
        /// Пересчет единиц измерения
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task<AnswerSimple> SimpleMisAsync(RequestConvert request)
        {
            // Unlike Simple, this takes written unit names rather than ids, and fills display
            // names alongside the values.
            AnswerSimple response = new AnswerSimple();
            //все входные данные обязательны

            if (request.value == null || string.IsNullOrEmpty(request.originalunit) || string.IsNullOrEmpty(request.targetunit))
            {
                response.alert.Code = "400";
                response.alert.Message = "Common.UnitsCalc.Convert.Simple: Все поля в запросе обязательны!";
                response.alert.Level = "error";
                response.alert.Title = "BadRequest";
                return response;
            }
            try
            {
                // Both names go in one search. The code reads Result[0] as the original unit and
                // Result[1] as the target.
                ResponseSearchConceptList names = await NorvoTix.Common.CoreApi.UmkbApi.AnjAsync.SearchConceptList(new RequestSearchConceptList()
                {
                    Key = Constants.Keys.ConceptList,
                    Chain = 1,
                    Deep = 1,
                    Greedy = 1,
                    Secondary = 0,
                    Texts = new List<string> { request.originalunit, request.targetunit },
                    Libs = Consts.Units.lib,
                    Locale = request.lang
                });
                // The service's own alert object is returned, with its message prefixed by the
                // call name.
                if (names.Alert != null && names.Alert.Code != "200")
                {
                    response.alert = names.Alert;
                    response.alert.Message = "Umkb.SearchConceptList: " + response.alert.Message;
                    return response;
                }
                // Exactly two non-empty match lists are required; only the first match of each is
                // used.
                if (names.Result == null || names.Result.Count != 2 || names.Result[0] == null || names.Result[0].Count == 0 || names.Result[1] == null || names.Result[1].Count == 0)
                {
                    response.alert.Code = "400";
                    response.alert.Message = "Common.UnitsCalc.Convert.Simple: Есть не распознанная единица измерения!";
                    response.alert.Level = "error";
                    response.alert.Title = "BadRequest";
                    return response;
                }
                // The concept ids are passed as strings because Simple uses them as
                // Cache.Derivative keys.
                AnswerSimple calc = Converter.Simple(new RequestConvert() { originalunit = names.Result[0][0].Id.ToString(), targetunit = names.Result[1][0].Id.ToString(), value = request.value });

                #region подготовка ответа
                // Any alert from Simple other than code 200 replaces the whole answer alert. It
                // returns before any value is copied.
                if (calc.alert != null && calc.alert.Code != "200")
                {
                    response.alert = calc.alert;
                    return response;
                }
                // Units are not copied from calc because they are ids; the name lookups below fill
                // them instead.
                response.originalvalue = calc.originalvalue;
                response.basevalue = calc.basevalue;
                response.targetvalue = calc.targetvalue;

                NorvoTix.Common.Cache.ResponseName orig = NorvoTix.Common.Cache.GetUnit(names.Result[0][0].Id, request.lang);
                // A failed name lookup copies its codes into the answer alert but does not stop
                // the method. A later failed lookup overwrites an earlier one, and the values
                // already copied stay.
                if (orig.alert != null && orig.alert.Code != "200")
                {
                    response.alert.Code = orig.alert.Code;
                    response.alert.Level = orig.alert.Level;
                    response.alert.Message = orig.alert.Message;
                    response.alert.Title = orig.alert.Title;
                }
                else
                {

                    response.originalunit = orig.value;
                    response.originalunitshort = orig.valueshort;
                }

                NorvoTix.Common.Cache.ResponseName target = NorvoTix.Common.Cache.GetUnit(names.Result[1][0].Id, request.lang);
                if (target.alert != null && target.alert.Code != "200")
                {
                    response.alert.Code = target.alert.Code;
                    response.alert.Level = target.alert.Level;
                    response.alert.Message = target.alert.Message;
                    response.alert.Title = target.alert.Title;
                }
                else
                {
                    response.targetunit = target.value;
                    response.targetunitshort = target.valueshort;
                }


                // The base unit from Simple is an id string. It gets a name only if it parses as
                // an unsigned integer; otherwise baseunit is left unset.
                if (uint.TryParse(calc.baseunit, out uint baseunitid))
                {
                    NorvoTix.Common.Cache.ResponseName basename = NorvoTix.Common.Cache.GetUnit(baseunitid, request.lang);
                    if (basename.alert != null && basename.alert.Code != "200")
                    {
                        response.alert.Code = basename.alert.Code;
                        response.alert.Level = basename.alert.Level;
                        response.alert.Message = basename.alert.Message;
                        response.alert.Title = basename.alert.Title;
                    }
                    else
                    {
                        response.baseunit = basename.value;
                        response.baseunitshort = basename.valueshort;
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                // Any exception becomes a 500 alert, including a cache that cannot be loaded or a
                // failed service call. Fields set before the throw are kept.
                response.alert.Code = "500";
                response.alert.Level = "error";
                response.alert.Message = "Common.UnitsCalc.Convert.Simple: " + ex.Message;
            }
            return response;
        }
    }
}
