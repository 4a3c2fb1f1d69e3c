/*
 * Converts numeric values between measurement units by passing through a primary unit, using
 * Cache.Derivative, which maps each derived unit id to its primary unit id and a factor. ToPrimary
 * divides by that factor and FromPrimary multiplies by it. The Verify variants report an unknown
 * or incomplete unit through a non-null alert, while the plain variants return the input
 * unchanged. Simple chains ToPrimaryVerify and FromPrimaryVerify and rejects a target whose
 * primary unit differs from the source's. SimpleMisAsync first resolves free-text unit names to
 * concept ids through the UMKB search, calls Simple with those ids, and then swaps the ids for
 * display names taken from Common.Cache.GetUnit.
 */
using NorvoTix.Common.UnitsCalc.Models;
using System;
using System.Threading.Tasks;

namespace NorvoTix.Common.UnitsCalc
{
    /// <summary>
    /// Unit converter
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// Convert to primary
        /// </summary>
        /// <param name="value">Value - observable</param>
        /// <param name="unit">when verifying, an unknown unit will not throw an exception</param>
        public static complexUnit ToPrimary(double value, string unit)
        {
            // Reading Cache.Derivative tries the load again while the table is still null, so this
            // throws only when that new attempt also leaves it null.
            if (Cache.Derivative == null)
            {
                throw new Exception("Cache.Derivative: Units not received from UMKB");
            }

            // An unknown unit is passed through as given, with the same value and id, rather than
            // treated as an error.
            if (!Cache.Derivative.ContainsKey(unit))
            {
                return new complexUnit
                {
                    value = value,
                    id = unit
                };
            }

            // Worked example: if unit "D" maps to {id "P", value 1000}, then ToPrimary(2500, "D")
            // returns {id "P", value 2.5}, because the factor is divided out.
            if (Cache.Derivative[unit].value.HasValue && !string.IsNullOrEmpty(Cache.Derivative[unit].id))
            {
                return new complexUnit
                {
                    id = Cache.Derivative[unit].id,
                    value = value / Cache.Derivative[unit].value.Value
                };
            }

            // An entry that lacks a factor or a primary id also falls back to the pass-through
            // result.
            return new complexUnit
            {
                value = value,
                id = unit
            };
        }

        /// <summary>
        /// Convert to primary
        /// </summary>
        /// <param name="value">Value - observable</param>
        /// <param name="unit">When verifying, an unknown unit will throw an exception</param>
        public static complexUnit ToPrimaryVerify(double value, string unit)
        {
            if (Cache.Derivative == null)
            {
                throw new Exception("Cache.Derivative: Units not received from UMKB");
            }

            // Only alert is set here, and value and id stay null, so callers must check alert
            // before reading value.
            if (!Cache.Derivative.ContainsKey(unit))
            {
                return new complexUnit
                {
                    alert = new UMKBCoreAPI.Models.Api.Responses.Alert()
                };
            }

            if (Cache.Derivative[unit].value.HasValue && !string.IsNullOrEmpty(Cache.Derivative[unit].id))
            {
                return new complexUnit
                {
                    id = Cache.Derivative[unit].id,
                    value = value / Cache.Derivative[unit].value.Value
                };
            }

            // An entry without a factor or primary id counts as unusable, just like an unknown
            // unit.
            return new complexUnit
            {
                alert = new UMKBCoreAPI.Models.Api.Responses.Alert()
            };
        }

        /// <summary>
        /// Convert from primary
        /// </summary>
        /// <param name="value">Value - observable</param>
        /// <param name="unit">when verifying, an unknown unit will not throw an exception</param>
        public static complexUnit FromPrimary(double value, string unit)
        {
            if (Cache.Derivative == null)
            {
                throw new Exception("Cache.Derivative: Units not received from UMKB");
            }

            if (!Cache.Derivative.ContainsKey(unit))
            {
                return new complexUnit
                {
                    value = value,
                    id = unit
                };
            }

            // This is the inverse of ToPrimary and keeps the requested unit id: with factor 1000,
            // FromPrimary(2.5, "D") returns {id "D", value 2500}. It does not check which primary
            // unit the entry belongs to; Simple does that check.
            if (Cache.Derivative[unit].value.HasValue && !string.IsNullOrEmpty(Cache.Derivative[unit].id))
            {
                return new complexUnit
                {
                    id = unit,
                    value = value * Cache.Derivative[unit].value.Value
                };
            }

            return new complexUnit
            {
                value = value,
                id = unit
            };
        }

        /// <summary>
        /// Convert from primary
        /// </summary>
        /// <param name="value">Value - observable</param>
        /// <param name="unit">When verifying, an unknown unit will throw an exception</param>
        public static complexUnit FromPrimaryVerify(double value, string unit)
        {
            if (Cache.Derivative == null)
            {
                throw new Exception("Cache.Derivative: Units not received from UMKB");
            }

            if (!Cache.Derivative.ContainsKey(unit))
            {
                return new complexUnit
                {
                    alert = new UMKBCoreAPI.Models.Api.Responses.Alert()
                };
            }

            if (Cache.Derivative[unit].value.HasValue && !string.IsNullOrEmpty(Cache.Derivative[unit].id))
            {
                return new complexUnit
                {
                    id = unit,
                    value = value * Cache.Derivative[unit].value.Value
                };
            }

            return new complexUnit
            {
                alert = new UMKBCoreAPI.Models.Api.Responses.Alert()
            };
        }

        /// <summary>
        /// Simple conversion
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns></returns>
        public static AnswerSimple Simple(RequestConvert request)
        {
            AnswerSimple response = new AnswerSimple();

            response.originalvalue = request.value;
            response.originalunit = request.originalunit;

            // Precondition: request.value must be set, because .Value on an empty nullable throws
            // InvalidOperationException. SimpleMisAsync checks this before it calls Simple.
            var baseUnit = ToPrimaryVerify(request.value.Value, request.originalunit);
            if (baseUnit.alert != null)
            {
                response.alert.Code = "404";
                response.alert.Message = "Common.UnitsCalc.Convert.Simple: Primary unit not found";
                response.alert.Level = "error";
                return response;
            }
            // The base value and unit are stored before the target step, so they stay filled in
            // even when the target lookup fails below.
            response.basevalue = baseUnit.value;
            response.baseunit = baseUnit.id;

            // Chaining through the primary value makes the conversion work for any pair defined
            // relative to the same primary unit; a target under another one answers 400.
            baseUnit = FromPrimaryVerify(baseUnit.value.Value, request.targetunit);
            if (baseUnit.alert != null)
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
            // Trace: 2500 "D" (factor 1000) gives 2.5 "P" here; a target "E" under "P" with factor
            // 1000000 then gives 2500000 "E".
            response.targetvalue = baseUnit.value;
            response.targetunit = baseUnit.id;
            return response;
        }

        /// <summary>
        /// Easy convert MIS
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns></returns>
        public static async Task<AnswerSimple> SimpleMisAsync(RequestConvert request)
        {
            AnswerSimple response = new AnswerSimple();

            // All three fields are required, but request.lang is not checked and goes straight
            // into the search request and the name lookups.
            if (!request.value.HasValue || string.IsNullOrEmpty(request.originalunit) || string.IsNullOrEmpty(request.targetunit))
            {
                response.alert.Code = "400";
                response.alert.Message = "Common.UnitsCalc.Convert.Simple: Все поля в запросе обязательны!";
                response.alert.Level = "error";
                response.alert.Title = "BadRequest";
                return response;
            }

            try
            {
                // Both unit texts go into one search. The code below expects one result list per
                // text, in request order, and uses the first match from each list.
                var search = await CoreApi.UmkbApi.AnjAsync.SearchConceptList(new UMKBCoreAPI.Models.Api.Requests.Anj.RequestSearchConceptList
                {
                    Chain = 1,
                    Deep = 1,
                    Greedy = 1,
                    Secondary = 0,
                    Texts = new System.Collections.Generic.List<string>
                    {
                        request.originalunit,
                        request.targetunit
                    },
                    Libs = Consts.Units.lib,
                    Locale = request.lang
                });

                // On a search error, the search's own alert object becomes the response alert, and
                // its message gets a prefix naming the call that failed.
                if (search.Alert != null && search.Alert.Code != "200")
                {
                    response.alert = search.Alert;
                    response.alert.Message = "Umkb.SearchConceptList: " + response.alert.Message;
                    return response;
                }

                // Exactly two non-empty result lists are required. Anything else means at least
                // one of the two names was not recognised.
                if (search.Result == null ||
                    search.Result.Count != 2 ||
                    search.Result[0] == null ||
                     search.Result[0].Count == 0 ||
                    search.Result[1] == null ||
                     search.Result[1].Count == 0)
                {
                    response.alert.Code = "400";
                    response.alert.Message = "Common.UnitsCalc.Convert.Simple: Есть не распознанная единица измерения!";
                    response.alert.Level = "error";
                    response.alert.Title = "BadRequest";
                    return response;
                }

                // The first matched concept ids are converted to strings because Cache.Derivative
                // is keyed by string ids.
                var answer = Simple(new RequestConvert
                {
                    originalunit = search.Result[0][0].Id.ToString(),
                    targetunit = search.Result[1][0].Id.ToString(),
                    value = request.value
                });

                // A failure from Simple is passed on unchanged, and none of its values are copied
                // into the response.
                if (answer.alert != null && answer.alert.Code != "200")
                {
                    response.alert = answer.alert;
                    return response;
                }

                // Unit fields are not copied from answer because they hold ids, which the name
                // lookups below replace with display names.
                response.originalvalue = answer.originalvalue;
                response.basevalue = answer.basevalue;
                response.targetvalue = answer.targetvalue;

                // A failed name lookup copies its alert into the response but does not stop. The
                // lookups after it still run, and a later failure overwrites these alert fields,
                // while values already set stay in place.
                var unit = Common.Cache.GetUnit(search.Result[0][0].Id, request.lang);
                if (unit.alert != null && unit.alert.Code != "200")
                {
                    response.alert.Code = unit.alert.Code;
                    response.alert.Level = unit.alert.Level;
                    response.alert.Message = unit.alert.Message;
                    response.alert.Title = unit.alert.Title;
                }
                else
                {
                    response.originalunit = unit.value;
                    response.originalunitshort = unit.valueshort;
                }

                unit = Common.Cache.GetUnit(search.Result[1][0].Id, request.lang);
                if (unit.alert != null && unit.alert.Code != "200")
                {
                    response.alert.Code = unit.alert.Code;
                    response.alert.Level = unit.alert.Level;
                    response.alert.Message = unit.alert.Message;
                    response.alert.Title = unit.alert.Title;
                }
                else
                {
                    response.targetunit = unit.value;
                    response.targetunitshort = unit.valueshort;
                }

                // baseunit is the primary unit id from the derivative table. It gets a display
                // name only when it parses as a uint; otherwise response.baseunit stays unset.
                if (uint.TryParse(answer.baseunit, out uint baseunitid))
                {
                    unit = Common.Cache.GetUnit(baseunitid, request.lang);
                    if (unit.alert != null && unit.alert.Code != "200")
                    {
                        response.alert.Code = unit.alert.Code;
                        response.alert.Level = unit.alert.Level;
                        response.alert.Message = unit.alert.Message;
                        response.alert.Title = unit.alert.Title;
                    }
                    else
                    {
                        response.baseunit = unit.value;
                        response.baseunitshort = unit.valueshort;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the search, Simple or GetUnit ends up here as a 500 alert,
                // and fields assigned before the exception are kept in the response.
                response.alert.Code = "500";
                response.alert.Level = "error";
                response.alert.Message = "Common.UnitsCalc.Convert.Simple: " + ex.Message;
            }
            return response;
        }
    }
}
