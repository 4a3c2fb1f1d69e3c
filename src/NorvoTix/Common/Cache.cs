/*
 * Keeps process-wide reference data loaded from the UMKB service through CoreApi.UmkbApi:
 * per-locale text/id maps for dosage forms, drug administration methods and units, an id-to-name
 * table, cached dosing schedules, Latin MNN names, and several id sets and schedule templates
 * built on first use. LocaleInit and MNNInitialize fill the shared maps under the write side of
 * one static lock, and most lookups read them under its read side, falling back to the "ru" entry.
 * Schedules and names are stored only in an existing locale entry, so LocaleInit must run first.
 * Loaders return failures as Exception or Alert objects, while lazy sets throw.
 */
using NorvoTix.Common.Drugs.Models;
using NorvoTix.Common.MIS.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UMKBCoreAPI.Models.Api.Responses;
using UMKBCoreAPI.Models.Api.Responses.Shared;
using UMKBCoreAPI.Models.Api.Responses.Umkb;
using UMKBCryptography;

namespace NorvoTix.Common
{
    /// <summary>
    /// All state here is static and shared by every caller in the process. The dictionaries are
    /// plain Dictionary and HashSet instances, so their consistency depends on callers going
    /// through the lock-taking methods rather than touching the public collections directly.
    /// </summary>
    public static class Cache
    {
        /// <summary>
        /// The single lock guards _locales, every LocaleItems inside it and _mnn. The parameterless
        /// ReaderWriterLockSlim constructor uses the no-recursion policy, so a thread that already
        /// holds the lock must not call another method here that enters it again, or the call
        /// throws.
        /// </summary>
        public static System.Threading.ReaderWriterLockSlim locker = new System.Threading.ReaderWriterLockSlim();
        /// <summary>
        /// Keys are locale codes lowercased by LocaleInit. An entry is added only after all of its
        /// maps have been filled, so a locale key is either absent or complete.
        /// </summary>
        private static Dictionary<string, LocaleItems> _locales = new Dictionary<string, LocaleItems>();

        /// <summary>
        /// Both maps are keyed by MasterId * 10000 + 0x34, as built in MNNInitialize; for MasterId
        /// 123 the key is 1230052.
        /// </summary>
        private class DrugMNNName { //название на латинском для формы выданное препарату
            public Dictionary<System.UInt64, string> Nominative { get; set; } = new Dictionary<System.UInt64, string>(); //id товарного препарата + лицевой счет
            public Dictionary<System.UInt64, string> Genitive { get; set; } = new Dictionary<System.UInt64, string>();  //id товарного препарата + лицевой счет
        }

        /// <summary>
        /// Each category has a forward map (text to id) and a reverse map (id to text). Drug method
        /// and dosage form ids are full ids of the form library * 10000000 + number, while unit ids
        /// keep only the number; for 560000012 the unit maps store 12.
        /// </summary>
        public class LocaleItems {
            /// <summary>
            /// Values are full ids such as 690000005; filled first from the semantic graph names
            /// and then from the "name" fields of GetNameDetailsDB.
            /// </summary>
            public Dictionary<string, uint> DosageFormsId { get; set; } = new Dictionary<string, uint>(); //ru, en are used
            /// <summary>
            /// Short dosage form texts map to the same full ids as DosageFormsId, so GetLF(string)
            /// returns one id kind for either spelling.
            /// </summary>
            public Dictionary<string, uint> DosageFormsIdShort { get; set; } = new Dictionary<string, uint>();
            /// <summary>
            /// Both full and short drug method texts go into this single map, since LocaleInit has
            /// no separate short map for drug methods.
            /// </summary>
            public Dictionary<string, uint> DrugMethodsId { get; set; } = new Dictionary<string, uint>();
            /// <summary>
            /// Values are the unit number without the library prefix, which is also the key
            /// GetUnit(uint) expects.
            /// </summary>
            public Dictionary<string, uint> UnitsId { get; set; } = new Dictionary<string, uint>();
            public Dictionary<string, uint> UnitsShortId { get; set; } = new Dictionary<string, uint>();

            /// <summary>
            /// Filled only from the semantic graph pass, so a dosage form known only through
            /// GetNameDetailsDB has no reverse entry and GetLF(uint) answers 404 for it.
            /// </summary>
            public Dictionary<uint, string> IdDosageForms { get; set; } = new Dictionary<uint, string>();
            public Dictionary<uint, string> IdDosageFormsShort { get; set; } = new Dictionary<uint, string>();
            /// <summary>
            /// Its keys are full drug method ids and are also sent to GetNameDetailsDB to fetch the
            /// extra texts for those methods.
            /// </summary>
            public Dictionary<uint, string> IdDrugMethods { get; set; } = new Dictionary<uint, string>();
            public Dictionary<uint, string> IdUnits { get; set; } = new Dictionary<uint, string>();
            public Dictionary<uint, string> IdUnitsShort { get; set; } = new Dictionary<uint, string>();

            /// <summary>
            /// Keys are the decimal strings of ids; only SetCacheNames writes here, and the first
            /// non-empty name stored for a key is kept.
            /// </summary>
            public Dictionary<string, string> Names { get; set; } = new Dictionary<string, string>();

            /// <summary>
            /// Schedule cache keyed by uid; only the "ru" entry is ever read or written.
            /// LocaleInit("ru", true) replaces the whole LocaleItems, which discards every schedule
            /// cached so far.
            /// </summary>
            public Dictionary<string, List<ScheduleItem>> CacheTableData = new Dictionary<string, List<ScheduleItem>>();
        }

        /// <summary>
        /// Decimal id strings gathered by every LocaleInit call from one semantic branch; the set
        /// is shared by all locales, so a reset of any locale clears it for all.
        /// </summary>
        public static System.Collections.Generic.HashSet<string> SystemSP = new System.Collections.Generic.HashSet<string>();

        // Семантическая ветка по препаратам
        private static DrugMNNName _mnn = new DrugMNNName();

        /// <summary>
        /// Reading these members forces their lazy loads when the class is first used. A throw from
        /// any of them surfaces as a TypeInitializationException, and _locales is still empty at
        /// this point, so the SetCacheNames calls they make store nothing.
        /// </summary>
        static Cache()
        {
            _ = DurationExcept;
            _ = XDuration;
            XFreq("ru");
            _ = NorvoTix.Common.UnitsCalc.Cache.Derivative;
            _ = PDC;
        }

        /// <summary>
        /// Инициализация начакльников веток
        /// </summary>
        /// <param name="locale"></param>
        /// <returns></returns>
        public static System.Exception LocaleInit(string locale, bool resetCache = false)
        {
            // Null or empty locale means "ru"; the reset and cache key below use the lowercased
            // form.
            if (string.IsNullOrEmpty(locale))
            {
                locale = "ru";
            }

            // Root ids of the semantic branches requested below, written as strings because LibId
            // is a list of strings.
            const string LFormId = "690000947";
            const string DrugMethodsId = "260000079";
            const string FreqPeriodsId = "260000208";
            const string UnitsId = "560000387";
            const string UnitsNId = "560000132";
            const string SystemSPId = "260001897";//bigid_od_type_id == 32 - системное специализированное программное обеспечение | Один тип объекта может быть связан только с одним типом (кроме себя, то есть включая саму себя)

            // The lock is taken before the try, and every early return below happens inside the
            // try, so the finally block always releases it.
            locker.EnterWriteLock();
            System.Exception error = null;
            try
            {
                // Removing the entry forces the whole locale to be rebuilt below; if the rebuild
                // fails, the locale stays absent and lookups fall back to "ru" or answer 404.
                if (resetCache)
                {
                    _locales.Remove(locale.ToLower());
                    SystemSP.Clear();
                }
                // This request runs on every call, even when the locale is already cached.
                // UnionWith only adds, so repeated calls grow SystemSP without duplicates unless
                // resetCache cleared it first.
                var SystemSPUmkbResp = CoreApi.UmkbApi.Umkb.GetSemanticBigId(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestGetSemanticBigId()
                {
                    LibId = new System.Collections.Generic.List<string>() { SystemSPId }, //ветка: 260001897 - системное специализированное программное обеспечение
                    Lib = new System.Collections.Generic.List<System.UInt16>() { 26 },
                    Level = new System.Collections.Generic.List<System.UInt16>() { 1050, 1051 },
                    Deep = 10,
                    Locale = locale,
                    IsForcedDefaultLocale = true,
                    Route = 0
                });
                {
                    // Failures are returned as new Exception objects instead of being thrown, and
                    // they stop the call before any locale data is built.
                    if (SystemSPUmkbResp.Alert == null)
                    {
                        return new System.Exception("UMKB.GetSemantic: return Alert null");
                    }
                    if (SystemSPUmkbResp.Alert.Code != "200")
                    {
                        return new System.Exception("UMKB.GetSemantic: " + SystemSPUmkbResp.Alert.Message);
                    }
                    if (SystemSPUmkbResp.Graph == null || SystemSPUmkbResp.Graph.Count < 0)
                    {
                        return new System.Exception("UMKB.GetSemantic: return Graph null");
                    }
                    // Edges with IdB 0 are dropped; the remaining target ids are stored as decimal
                    // strings, such as "260001900".
                    SystemSP.UnionWith(SystemSPUmkbResp.Graph.Where(x => x.IdB != 0).Select(x => x.IdB.ToString()));
                }

                // The SystemSP request above was sent with the caller's casing; from here on the
                // locale is used lowercased as the cache key.
                locale = locale.ToLower();
                // A cached locale is not rebuilt; only resetCache removes it first.
                if (!_locales.ContainsKey(locale))
                {
                    //Получим названия лечебных форм и осставим список в кэше
                    var resp = CoreApi.UmkbApi.Umkb.GetSemanticBigId(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestGetSemanticBigId()
                    {
                        LibId = new System.Collections.Generic.List<string>() { DrugMethodsId, FreqPeriodsId, LFormId, UnitsId, UnitsNId }, //ветка: 690000947 Тип лечений форм | 260000079 - способы применения ЛС | 560000387 - Единицы измерения
                        Lib = new System.Collections.Generic.List<System.UInt16>() { 0x45, 0x1A, 0x38, 0x47 }, //0x38 - 56, 0x1A - 26, 0x45 - 69
                        Level = new System.Collections.Generic.List<System.UInt16>() { 1050, 1051 },
                        Deep = 10,
                        Locale = locale,
                        IsForcedDefaultLocale = true,
                        Route = 0
                    });
                    // The same three checks as for the first response; a failure here returns
                    // before anything is added to _locales.
                    if (resp.Alert == null)
                    {
                        return new System.Exception("UMKB.GetSemantic: return Alert null");
                    }
                    if (resp.Alert.Code != "200")
                    {
                        return new System.Exception("UMKB.GetSemantic: " + resp.Alert.Message);
                    }
                    if (resp.Graph == null || resp.Graph.Count < 0)
                    {
                        return new System.Exception("UMKB.GetSemantic: return Graph null");
                    }

                    // The new maps are built aside and attached only at the end, so a failure part
                    // way leaves no partial entry and the next call retries.
                    LocaleItems locales = new LocaleItems();

                    // Graph ids whose GetNameDetailsDB texts are needed: units in needNames,
                    // dosage forms in needNamesLF; drug methods are taken from IdDrugMethods keys
                    // later.
                    System.Collections.Generic.HashSet<uint> needNames = new System.Collections.Generic.HashSet<uint>();
                    System.Collections.Generic.HashSet<uint> needNamesLF = new System.Collections.Generic.HashSet<uint>();
                    // Set in each matching case below; for ids in other libraries d and id stay
                    // null, so its leftover value is never used.
                    uint value = 0;
                    foreach (var graph in resp.Graph)
                    {
                        if (graph.Type == 1)
                        {
                            continue;
                        }

                        System.Collections.Generic.Dictionary<string, uint> d = null;
                        System.Collections.Generic.Dictionary<uint, string> id = null;
                        // Integer division yields the library prefix; for IdB 690000005 lib is 69,
                        // and ids of libraries not listed in the switch are ignored.
                        var lib = graph.IdB / 10000000;
                        switch (lib)
                        {
                            case 0x1A: //26 DrugMethodsId
                                d = locales.DrugMethodsId;
                                id = locales.IdDrugMethods;
                                value = graph.IdB;
                                break;
                            case 0x38: //56 Units
                                needNames.Add(graph.IdB);
                                d = locales.UnitsId;
                                id = locales.IdUnits;
                                // Units keep only the number within their library: 560000012 %
                                // 10000000 gives 12.
                                value = graph.IdB % 10000000;
                                break;
                            case 0x45: //69 DosageForms
                                needNamesLF.Add(graph.IdB);
                                d = locales.DosageFormsId;
                                id = locales.IdDosageForms;
                                value = graph.IdB;
                                break;
                        }
                        // Only ids with an entry in resp.Names are stored; when two ids share the
                        // same text, the first one seen keeps the forward entry.
                        if (d != null && resp.Names.ContainsKey(graph.IdB) && !d.ContainsKey(resp.Names[graph.IdB]))
                        {
                            d.Add(resp.Names[graph.IdB], value);
                        }
                        // The reverse map likewise keeps the first text seen for each id.
                        if (id != null && resp.Names.ContainsKey(graph.IdB) && !id.ContainsKey(value))
                        {
                            id.Add(value, resp.Names[graph.IdB]);
                        }
                    }

                    // One GetNameDetailsDB call covers units, dosage forms and the full drug
                    // method ids collected above.
                    System.Collections.Generic.List<uint> needNamesQuery = needNames.ToList();
                    needNamesQuery.AddRange(needNamesLF);
                    needNamesQuery.AddRange(locales.IdDrugMethods.Keys);
                    var nameDetails = CoreApi.UmkbApi.Umkb.GetNameDetailsDB(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestKeyLibIds()
                    {
                        IsForcedDefaultLocale = true,
                        BigIds = needNamesQuery,
                        Locale = locale,
                        ResponseTypeID = UMKBCoreAPI.Models.Enums.ResponseTypeID.asObject
                    });
                    // Unlike the semantic responses, this one is checked for null itself before
                    // its Alert is read.
                    if (nameDetails == null)
                    {
                        return new System.Exception("UMKB.GetNameDetailsDB: return Response null");
                    }
                    if (nameDetails.Alert == null)
                    {
                        return new System.Exception("UMKB.GetNameDetailsDB: return Alert null");
                    }
                    if (nameDetails.Alert.Code != "200")
                    {
                        return new System.Exception("UMKB.GetNameDetailsDB: " + nameDetails.Alert.Message);
                    }
                    if (nameDetails.Result == null || nameDetails.Result.Count < 0)
                    {
                        return new System.Exception("UMKB.GetNameDetailsDB: return Result null");
                    }

                    // Each result value lists text rows tagged with Field ("short" or "name"), Lib
                    // and MasterId, where MasterId is the number within the library.
                    foreach (var itemdbres in nameDetails.Result)
                    {
                        // Recomputes full ids from MasterId for libraries whose maps store full
                        // ids.
                        uint v = 0;
                        foreach (var itemres in itemdbres.Value)
                        {
                            // Short texts for units and dosage forms go to their short maps; drug
                            // method short texts are merged into DrugMethodsId.
                            if (itemres.Field == "short")
                            {
                                switch (itemres.Lib)
                                {
                                    // MasterId is already the unit number, matching the keys of
                                    // IdUnits, so the short and full unit maps share ids.
                                    case 56:
                                        if (!locales.UnitsShortId.ContainsKey(itemres.Text))
                                        {
                                            locales.UnitsShortId.Add(itemres.Text, itemres.MasterId);
                                        }
                                        if (!locales.IdUnitsShort.ContainsKey(itemres.MasterId))
                                        {
                                            locales.IdUnitsShort.Add(itemres.MasterId, itemres.Text);
                                        }
                                        break;
                                    case 69:
                                        // Rebuilds the full dosage form id; MasterId 5 gives
                                        // 690000005, the same key IdDosageForms uses, which lets
                                        // GetLF(uint) pair a full name with its short name.
                                        v = 690000000 + (uint)itemres.MasterId;
                                        if (!locales.DosageFormsIdShort.ContainsKey(itemres.Text))
                                        {
                                            locales.DosageFormsIdShort.Add(itemres.Text, v);
                                        }
                                        if (!locales.IdDosageFormsShort.ContainsKey(v))
                                        {
                                            locales.IdDosageFormsShort.Add(v, itemres.Text);
                                        }
                                        break;
                                    // Drug method short texts resolve to full ids such as
                                    // 260000079, but no reverse entry is added, so
                                    // GetDrugMethods(uint) still returns only the graph name.
                                    case 26:
                                        v = 260000000 + (uint)itemres.MasterId;
                                        if (!locales.DrugMethodsId.ContainsKey(itemres.Text))
                                        {
                                            locales.DrugMethodsId.Add(itemres.Text, v);
                                        }
                                        break;
                                }
                            }
                            // Full names fill in texts the graph pass did not provide; an existing
                            // text keeps its first id.
                            if (itemres.Field == "name")
                            {
                                switch (itemres.Lib)
                                {
                                    case 56:
                                        if (!locales.UnitsId.ContainsKey(itemres.Text))
                                        {
                                            locales.UnitsId.Add(itemres.Text, itemres.MasterId);
                                        }
                                        break;
                                    case 69:
                                        if (!locales.DosageFormsId.ContainsKey(itemres.Text))
                                        {
                                            locales.DosageFormsId.Add(itemres.Text, 690000000 + (uint)itemres.MasterId);
                                        }
                                        break;
                                    case 26:
                                        v = 260000000 + (uint)itemres.MasterId;
                                        if (!locales.DrugMethodsId.ContainsKey(itemres.Text))
                                        {
                                            locales.DrugMethodsId.Add(itemres.Text, v);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    // The absence of this key was checked at the top of the block under the same
                    // write lock, so Add cannot meet a duplicate.
                    _locales.Add(locale, locales);
                }
            }
            catch (System.Exception ex) {
                // Exceptions from the service calls are returned rather than thrown; null is
                // returned on success.
                error = ex;
            }
            finally
            {
                locker.ExitWriteLock();
            }
            return error;
        }

        /// <summary>
        /// Семантическая ветка MNN
        /// </summary>
        /// <returns></returns>
        public static System.Exception MNNInitialize()
        {
            // One GetVarcharWhere call loads both Latin name fields for library 0x34 into _mnn;
            // entries are only added, never cleared, so calling again keeps the names already
            // stored.
            try
            {
                // The lock is entered inside the try, and the finally releases it on every path,
                // including the early returns.
                locker.EnterWriteLock();
                // Request shape: library 0x34 mapped to the "field" filter with the two Latin case
                // fields.
                var execRequest = new Dictionary<System.UInt16, Dictionary<string, HashSet<string>>>() {
                    { 0x34, new Dictionary<string, HashSet<string>>{ { "field", new HashSet<string>(){ "latin_genitivus", "latinus_nominativus" }  } } }
                };
                var resp = CoreApi.UmkbApi.Umkb.GetVarcharWhere(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestGetVarcharWhere()
                {
                    Request = execRequest,
                });
                // A missing or blank alert code is treated as a failure, and the exception is
                // returned instead of thrown.
                if (resp.Alert == null || string.IsNullOrWhiteSpace(resp.Alert.Code))
                {
                    return new System.Exception("UMKB.GetVarcharWhere: return Alert null");
                }
                if (resp.Alert.Code != "200")
                {
                    return new System.Exception("UMKB.GetVarcharWhere: " + resp.Alert.Message);

                }
                if (resp.Result == null || resp.Result.Count < 0)
                {
                    return new System.Exception("UMKB.GetVarcharWhere: return Result null");
                }

                System.UInt64 id = 0;
                // Indexing by 0x34 throws KeyNotFoundException if the result lacks that library;
                // the catch below returns it as the error.
                foreach (var item in resp.Result[0x34])
                {
                    switch (item.Field)
                    {
                        case "latinus_nominativus":
                            // Key example: MasterId 123 becomes 123 * 10000 + 52 = 1230052, the
                            // same form GetMNNNominative(UInt64) looks up.
                            id = (System.UInt64)item.MasterId * 10000 + 0x34;
                            // The first value for a key wins; later rows with the same MasterId
                            // and field are ignored.
                            if (!_mnn.Nominative.ContainsKey(id))
                            {
                                _mnn.Nominative.Add(id, item.Value);
                            }
                            break;
                        case "latin_genitivus":
                            id = (System.UInt64)item.MasterId * 10000 + 0x34;
                            if (!_mnn.Genitive.ContainsKey(id))
                            {
                                _mnn.Genitive.Add(id, item.Value);
                            }
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                return ex;
            }
            finally
            {
                locker.ExitWriteLock();
            }
            // Null signals that the names were loaded.
            return null;
        }

        /// <summary>
        /// Получение кэша схемы по uid (если он есть)
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static List<ScheduleItem> GetTableData(string uid)
        {
            // Reads only the "ru" entry; null comes back when the uid is empty, not cached, cached
            // as null, or "ru" was never initialized.
            if (string.IsNullOrEmpty(uid))
            {
                return null;
            }
            List<ScheduleItem> TableData = null;
            locker.EnterReadLock();
            try
            {
                if (_locales.ContainsKey("ru") && _locales["ru"].CacheTableData.ContainsKey(uid))
                {
                    if (_locales["ru"].CacheTableData[uid] != null)
                    {
                        // ToList returns a new list holding the same ScheduleItem references, so
                        // callers can add or remove rows without changing the cache, but edits to
                        // an item show through.
                        TableData = _locales["ru"].CacheTableData[uid].ToList();
                    }
                }
            }
            catch { }
            finally
            {
                locker.ExitReadLock();
            }
            return TableData;
        }

        /// <summary>
        /// Получение кэша схемы по uid (если он есть)
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static Dictionary<string, List<ScheduleItem>> GetTableData(HashSet<string> uids)
        {
            // Batch form of GetTableData: the result holds copies only for uids that are non-empty
            // and cached with a non-null list; others are left out, and an empty dictionary comes
            // back for null or empty input.
            Dictionary<string, List<ScheduleItem>> TableData = new Dictionary<string, List<ScheduleItem>>();
            if (uids == null || uids.Count < 1)
            {
                return TableData;
            }
            locker.EnterReadLock();
            try
            {
                if (_locales.ContainsKey("ru"))
                {
                    foreach (var uid in uids)
                    {
                        // The uids come from a HashSet, so Add never meets a duplicate key.
                        if (!string.IsNullOrEmpty(uid) && _locales["ru"].CacheTableData.ContainsKey(uid) && _locales["ru"].CacheTableData[uid] != null)
                        {
                            TableData.Add(uid, _locales["ru"].CacheTableData[uid].ToList());
                        }
                    }
                }
            }
            catch { }
            finally
            {
                locker.ExitReadLock();
            }
            return TableData;
        }

        /// <summary>
        /// Result of the check methods: uids split into cached (Contains) and not cached (Except);
        /// alert is set only when an exception was caught.
        /// </summary>
        public class CheckTableDataResponse
        {
            public Alert alert { get; set; }
            public HashSet<string> Contains { get; set; } = new HashSet<string>();
            public HashSet<string> Except { get; set; } = new HashSet<string>();
        }

        /// <summary>
        /// Получение кэша схемы по uid (если он есть)
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static CheckTableDataResponse CheckTableData(IEnumerable<string> uids)
        {
            // Splits the given uids against the "ru" schedule cache; null or empty uids are
            // skipped, and if "ru" was never initialized both sets stay empty with no alert.
            CheckTableDataResponse checkTableDataResponse = new CheckTableDataResponse();
            // Count() enumerates the sequence once here, and the loop below enumerates it again.
            if (uids == null || uids.Count() < 1)
            {
                return checkTableDataResponse;
            }
            locker.EnterReadLock();
            try
            {
                if (_locales.ContainsKey("ru"))
                {
                    foreach (var uid in uids)
                    {
                        if (!string.IsNullOrEmpty(uid))
                        {
                            if (_locales["ru"].CacheTableData.ContainsKey(uid))
                            {
                                checkTableDataResponse.Contains.Add(uid);
                            }
                            else
                            {
                                checkTableDataResponse.Except.Add(uid);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                checkTableDataResponse.alert = new Alert() { Code = "500", Level = "error", Message = "Cache.CheckTableData: " + e.Message };
            }
            finally
            {
                locker.ExitReadLock();
            }
            return checkTableDataResponse;
        }

        /// <summary>
        /// Получение кэша схемы по uid (если он есть)
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static CheckTableDataResponse CheckContainsTableData(List<string> uids)
        {
            // Like CheckTableData but fills only Contains; Except stays empty.
            CheckTableDataResponse checkTableDataResponse = new CheckTableDataResponse();
            if (uids == null || uids.Count < 1)
            {
                return checkTableDataResponse;
            }
            locker.EnterReadLock();
            try
            {
                if (_locales.ContainsKey("ru"))
                {
                    foreach (var uid in uids)
                    {
                        if (!string.IsNullOrEmpty(uid) && _locales["ru"].CacheTableData.ContainsKey(uid))
                        {
                            checkTableDataResponse.Contains.Add(uid);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                checkTableDataResponse.alert = new Alert() { Code = "500", Level = "error", Message = "Cache.CheckContainsTableData: " + e.Message };
            }
            finally
            {
                locker.ExitReadLock();
            }
            return checkTableDataResponse;
        }

        /// <summary>
        /// Получение кэша схемы по uid (если он есть)
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static CheckTableDataResponse CheckExceptTableData(List<string> uids)
        {
            // Like CheckTableData but fills only Except; with no "ru" entry nothing is reported as
            // missing, since no uid is checked at all.
            CheckTableDataResponse checkTableDataResponse = new CheckTableDataResponse();
            if (uids == null || uids.Count < 1)
            {
                return checkTableDataResponse;
            }
            locker.EnterReadLock();
            try
            {
                if (_locales.ContainsKey("ru"))
                {
                    foreach (var uid in uids)
                    {
                        if (!string.IsNullOrEmpty(uid) && !_locales["ru"].CacheTableData.ContainsKey(uid))
                        {
                            checkTableDataResponse.Except.Add(uid);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                checkTableDataResponse.alert = new Alert() { Code = "500", Level = "error", Message = "Cache.CheckExceptTableData: " + e.Message };
            }
            finally
            {
                locker.ExitReadLock();
            }
            return checkTableDataResponse;
        }

        /// <summary>
        /// Сохранение кэша схемы
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="TableData"></param>
        public static Alert SetTableData(Dictionary<string, List<ScheduleItem>> TableData)
        {
            // Null is returned both for empty input and for success; an Alert comes back only when
            // an exception is caught.
            if (TableData == null || TableData.Count < 1)
            {
                return null;
            }
            Alert alert = null;
            locker.EnterWriteLock();
            try
            {
                // Without an initialized "ru" entry the call does nothing and still returns null.
                if (_locales.ContainsKey("ru"))
                {
                    foreach (var TableItem in TableData)
                    {
                        // Entries with an empty key or a null or empty list are skipped, so a
                        // cached schedule is never replaced with nothing.
                        if (!string.IsNullOrEmpty(TableItem.Key) && TableItem.Value != null && TableItem.Value.Count >= 1)
                        {
                            if (_locales["ru"].CacheTableData.ContainsKey(TableItem.Key))
                            {
                                // The caller's list object is stored itself, so later changes to
                                // that list by the caller also change the cache.
                                _locales["ru"].CacheTableData[TableItem.Key] = TableItem.Value; 
                            }
                            else
                            {
                                _locales["ru"].CacheTableData.Add(TableItem.Key, TableItem.Value);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                alert = new Alert() { Code = "500", Level = "error", Message = "Cache.SetTableData: " + e.Message };
            }
            finally
            {
                locker.ExitWriteLock();
            }
            return alert;
        }

        /// <summary>
        /// Получаем алиас cтрукуры TableDate, если есть
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="TableData"></param>
        public static KeyValuePair<string, List<ScheduleItem>>? GetByTableData(ScheduleItem TableData)
        {
            // Finds a cached schedule holding exactly one row whose type, unit_1 and value_1 equal
            // those of TableData; id is not compared.
            if (TableData == null)
            {
                return null;
            }
            KeyValuePair<string, List<ScheduleItem>>? keyValuePair = null;
            locker.EnterReadLock();
            try
            {
                if (_locales.ContainsKey("ru"))
                {
                    foreach (var cache in _locales["ru"].CacheTableData)
                    {
                        // The loop does not stop at a match, so when several entries match, the
                        // last one enumerated is returned.
                        if (!string.IsNullOrEmpty(cache.Key) && cache.Value != null && cache.Value.Count == 1 && cache.Value[0].type == TableData.type && cache.Value[0].unit_1 == TableData.unit_1 && cache.Value[0].value_1 == TableData.value_1)
                        {
                            // The returned list is a new list, so the caller cannot change the
                            // cached one through it.
                            keyValuePair = new KeyValuePair<string, List<ScheduleItem>>(cache.Key, cache.Value.ToList());
                        }
                    }
                }
            }
            catch { }
            finally
            {
                locker.ExitReadLock();
            }
            return keyValuePair;
        }

        /// <summary>
        /// Получаем алиас cтрукуры TableDate, если есть
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="TableData"></param>
        public static KeyValuePair<string, List<ScheduleItem>>? GetByTableData(List<ScheduleItem> TableData)
        {
            // Finds the first cached schedule whose rows equal TableData row by row on type,
            // unit_1 and value_1, with the same row count and order; id is ignored.
            KeyValuePair<string, List<ScheduleItem>>? keyValuePair = null;
            if (TableData == null || TableData.Count == 0)
            {
                return keyValuePair;
            }
            locker.EnterReadLock();
            try
            {
                if (_locales.ContainsKey("ru"))
                {
                    // Only entries with the same row count are compared, so a longer schedule that
                    // begins with these rows does not match.
                    var count = TableData.Count;
                    foreach (var cache in _locales["ru"].CacheTableData)
                    {
                        if (!string.IsNullOrEmpty(cache.Key) && cache.Value != null && cache.Value.Count == count)
                        {
                            bool find = true;
                            for (int i = 0; i < count; i++)
                            {
                                // A null cached row rejects the entry. A null row in TableData
                                // throws instead, and the empty catch turns that into a null
                                // result.
                                if (cache.Value[i] != null)
                                {
                                    if (cache.Value[i].type != TableData[i].type || cache.Value[i].unit_1 != TableData[i].unit_1 || cache.Value[i].value_1 != TableData[i].value_1)
                                    {
                                        find = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    find = false;
                                    break;
                                }
                            }
                            if (find)
                            {
                                // The search stops at the first full match.
                                keyValuePair = new KeyValuePair<string, List<ScheduleItem>>(cache.Key, cache.Value.ToList());
                                break;
                            }
                        }
                    }
                }
            }
            catch { }
            finally
            {
                locker.ExitReadLock();
            }
            return keyValuePair;
        }

        //Id путей приема, исключить, быть может понадобится для дезинфецирующих препаратов
        private static System.Collections.Generic.HashSet<System.UInt32> durationExcept = null;
        /// <summary>
        /// Ids collected from the branch under the root below, loaded on first read and kept for
        /// the process lifetime.
        /// </summary>
        public static System.Collections.Generic.HashSet<System.UInt32> DurationExcept
        {
            get {
                // Loaded without the lock; SetCacheNames below takes the write lock itself.
                if (durationExcept == null)
                {
                        durationExcept = new System.Collections.Generic.HashSet<uint>();
                        var resp = CoreApi.UmkbApi.Umkb.GetSemanticBigId(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestGetSemanticBigId()
                        {
                            Deep = 10,
                            Lib = new System.Collections.Generic.List<System.UInt16>() { 0x1A },//UMKB.Lib.DrugMethodsId 26
                            Level = new System.Collections.Generic.List<System.UInt16>() { 1050, 1051 },
                            LibId = new System.Collections.Generic.List<string>() { "260001918" }//Путь приема препарата для локального применения на кожные покровы и инкорпорации в полимерные и другие синтетические и полусинтетические материалы
                        });
                        // Only a present alert with a code other than "200" throws; a null alert
                        // is accepted as success.
                        if (resp.Alert != null && resp.Alert.Code != "200")
                        {
                            throw new System.Exception("UMKB GetGraph: " + resp.Alert.Message);
                        }
                        // Names go into the "ru" entry only if it already exists; on the load
                        // forced by the static constructor it does not, and they are dropped.
                        SetCacheNames(resp.Names, "ru");
                        // The first graph entry is removed before the ids are collected, so it
                        // never appears in the set.
                        resp.Graph.RemoveAt(0);//очищаем ветку где главнаяя вершин
                        foreach (var g in resp.Graph)
                        {
                            durationExcept.Add(g.IdB);
                        }
                }
                // Each read returns a new set, so callers may change their copy without affecting
                // the cache.
                return new System.Collections.Generic.HashSet<uint>(durationExcept);
            }
        }
        
        //При применении для данного препарата необходимо использовать специальное оборудование для введения – инфузомат или шприц-насос, обеспечивающие равномерное поступление препарата.
        //Время введения может быть получен: DERIVATIVE(препарат,препарат,УЭПМО);UMKB.GetValueByBig(id=[id(A|B)] есть id164 - value единица измерения срок действия)
        private static System.Collections.Generic.Dictionary<string, ScheduleItem> xduration = null;
        /// <summary>
        /// Maps full id strings to ScheduleItem templates (type, unit, base value) for the ids in
        /// the branch below; loaded once and returned as the shared dictionary itself.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, ScheduleItem> XDuration{
            get
            {
                if (xduration == null)
                {
                    
                        xduration = new System.Collections.Generic.Dictionary<string, ScheduleItem>();
                        var resp = CoreApi.UmkbApi.Umkb.GetSemanticBigId(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestGetSemanticBigId()
                        {
                            Deep = 10,
                            Lib = new System.Collections.Generic.List<System.UInt16>() { 0x1A },//UMKB.Lib.DrugMethodsId 26
                            Level = new System.Collections.Generic.List<System.UInt16>() { 1050, 1051 },
                            LibId = new System.Collections.Generic.List<string>() { "260002107" }//260002107 Пути приема препарата для внутрисосудистого введения:
                        });
                        // As in DurationExcept, only a present non-"200" alert throws.
                        if (resp.Alert != null && resp.Alert.Code != "200")
                        {
                            throw new System.Exception("UMKB GetGraph: " + resp.Alert.Message);
                        }

                        // The first graph entry is removed before the ids are collected, so it
                        // gets no template.
                        resp.Graph.RemoveAt(0);//очищаем ветку где главнаяя вершин
                        var BigIds = new System.Collections.Generic.HashSet<System.UInt32>();
                        foreach (var g in resp.Graph)
                        {
                            BigIds.Add(g.IdB);
                        }
                        // Values for all collected ids are fetched in one GetValue call.
                        var vals = CoreApi.UmkbApi.Umkb.GetValue(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestKeyLibIds()
                        {
                            BigIds = BigIds.ToList(),
                            ResponseTypeID = UMKBCoreAPI.Models.Enums.ResponseTypeID.asObject
                        });
                        if (vals.Result != null)
                        {
                            foreach (var x in vals.Result)
                            {
                                if (x != null && x.Count >= 1)
                                {
                                    // Only the first value row of each result is used. Id example:
                                    // Lib 26 and MasterId 40 give "260000040", the same full-id
                                    // form used by the other drug method maps.
                                    string id = (x[0].Lib * 10000000 + x[0].MasterId).ToString();
                                    // Id1 becomes the unit as a decimal string, Field becomes the
                                    // type and Value1 the base value.
                                    var temp = new ScheduleItem() { unit_1 = x[0].Id1.ToString(), type = x[0].Field, value_1 = x[0].Value1, id = id };
                                    // A later result for the same id replaces the earlier
                                    // template.
                                    if (xduration.ContainsKey(id))
                                    {
                                        xduration[id] = temp;
                                    }
                                    else
                                    {
                                        xduration.Add(id, temp);
                                    }
                                }
                            }
                        }
                }
                return xduration;
            }
        }

        /// <summary>
        /// A uint id is compared in its decimal form, so 260000040 and "260000040" find the same
        /// entry.
        /// </summary>
        public static bool ContainsXDuration(uint id)
        {
            var x = XDuration;
            if (x == null)
            {
                return false;
            }
            return x.ContainsKey(id.ToString());
        }

        public static bool ContainsXDuration(string id)
        {
            var x = XDuration;
            if (x == null)
            {
                return false;
            }
            return x.ContainsKey(id);
        }
        
        /// <summary>
        /// Builds a fresh schedule row from the template for id, multiplying its base value by
        /// value and encrypting the id with service; for base 2 and value 3 the row gets value_1 6.
        /// Null when id has no template.
        /// </summary>
        public static ScheduleItem GetTableXDuration(string id, double value, Encryptor service)
        {
            var x = XDuration;
            if (x == null)
            {
                return null;
            }
            if (x.ContainsKey(id) && x[id] != null)
            {
                var row = new ScheduleItem()
                {
                    id = service.EncryptBigId(x[id].id),
                    type = x[id].type,
                    value_1 = x[id].value_1 * value,
                    unit_1 = x[id].unit_1
                };
                return row;
            }
            return null;
        }

        /// <summary>
        /// Returns an existing cached schedule that already matches the scaled row, so callers can
        /// reuse its uid; otherwise a new pair of the plain id and the one new row.
        /// </summary>
        public static KeyValuePair<string, List<ScheduleItem>>? GetTableXDurationCheckPrimitive(string id, double value, Encryptor service)
        {
            var x = XDuration;
            if (x == null)
            {
                return null;
            }
            if (x.ContainsKey(id) && x[id] != null)
            {
                var row = new ScheduleItem()
                {
                    id = service.EncryptBigId(x[id].id),
                    type = x[id].type,
                    value_1 = x[id].value_1 * value,
                    unit_1 = x[id].unit_1
                };
                // Matching ignores id, so the encrypted id in row does not affect the
                // search.
                var r = GetByTableData(row);
                // The fallback pair is keyed by the unencrypted template id, while its row carries
                // the encrypted id.
                if (r == null)
                {
                    // The new pair is not stored in the schedule cache; storing it is left to
                    // SetTableData.
                    return new KeyValuePair<string, List<ScheduleItem>>(id, new List<ScheduleItem>() { row });
                }
                return r;
            }
            return null;
        }

        private static System.Collections.Generic.Dictionary<string, ScheduleItem> xfreq = null;
        /// <summary>
        /// Templates for the time-interval branch below, built on the first call only; locale only
        /// picks where SetCacheNames stores the branch names during that first load, and later
        /// calls ignore it.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, ScheduleItem> XFreq(string locale)
        {
            if(string.IsNullOrEmpty(locale))
            {
                locale = "ru";
            }
            // The static constructor makes the first call with "ru", so normally the names target
            // "ru".
            if (xfreq == null) { 
            xfreq = new System.Collections.Generic.Dictionary<string, ScheduleItem>();
            var resp = CoreApi.UmkbApi.Umkb.GetSemanticBigId(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestGetSemanticBigId()
            {
                Deep = 10,
                Lib = new System.Collections.Generic.List<System.UInt16>() { 0x1A },//UMKB.Lib.DrugMethodsId 26
                Level = new System.Collections.Generic.List<System.UInt16>() { 1050, 1051 },
                LibId = new System.Collections.Generic.List<string>() { "260002117" }//260002117 Интервалы времени между приемами препарата:
            });
            // Only a present alert with a code other than "200" throws.
            if (resp.Alert != null && resp.Alert.Code != "200")
            {
                throw new System.Exception("UMKB GetGraph: " + resp.Alert.Message);
            }

                // The first graph entry is removed from the id list, but SetCacheNames below still
                // receives every name in resp.Names.
                resp.Graph.RemoveAt(0);//очищаем ветку где главнаяя вершин
                SetCacheNames(resp.Names, locale);
                var BigIds = new System.Collections.Generic.HashSet<System.UInt32>();
            foreach (var g in resp.Graph)
            {
                BigIds.Add(g.IdB);
            }
            var vals = CoreApi.UmkbApi.Umkb.GetValue(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestKeyLibIds()
            {
                BigIds = BigIds.ToList(),
                ResponseTypeID = UMKBCoreAPI.Models.Enums.ResponseTypeID.asObject
            });
            if(vals.Result != null)
            {
                foreach (var x in vals.Result)
                {
                    if (x != null && x.Count >= 1)
                    {
                        // Same id form and replacement rule as XDuration: only the first row of
                        // each result is used, and later duplicates overwrite.
                        string id = (x[0].Lib * 10000000 + x[0].MasterId).ToString();
                        var temp = new ScheduleItem() { unit_1 = x[0].Id1.ToString(), type = x[0].Field, value_1 = x[0].Value1, id = id };
                        if (xfreq.ContainsKey(id))
                        {
                            xfreq[id] = temp;
                        }
                        else
                        {
                            xfreq.Add(id, temp);
                        }
                    }
                }
            }
            }
            return xfreq;
        }

        /// <summary>
        /// Compares the decimal form of id against the template keys.
        /// </summary>
        public static bool ContainsXFreq(uint id, string locale)
        {
            return XFreq(locale).ContainsKey(id.ToString());
        }

        public static bool ContainsXFreq(string id, string locale)
        {
            return XFreq(locale).ContainsKey(id);
        }
        /// <summary>
        /// Scales the template's base value by value and encrypts the id, as GetTableXDuration does
        /// for duration templates; null when id has no template.
        /// </summary>
        public static ScheduleItem GetTableXFreq(string id, double value, Encryptor service, string locale)
        {
            var x = XFreq(locale);
            if (x.ContainsKey(id) && x[id] != null)
            {
                var row = new ScheduleItem()
                {
                    id = service.EncryptBigId(x[id].id),
                    type = x[id].type,
                    value_1 = x[id].value_1 * value,
                    unit_1 = x[id].unit_1
                };
                return row;
            }
            return null;
        }
        /// <summary>
        /// Reuses a matching cached single-row schedule when one exists; otherwise returns the
        /// plain id with the new row, exactly as GetTableXDurationCheckPrimitive.
        /// </summary>
        public static KeyValuePair<string, List<ScheduleItem>>? GetTableXFreqCheckPrimitive(string id, double value, Encryptor service, string locale)
        {
            var x = XFreq(locale);
            if (x.ContainsKey(id) && x[id] != null)
            {
                var row = new ScheduleItem()
                {
                    id = service.EncryptBigId(x[id].id),
                    type = x[id].type,
                    value_1 = x[id].value_1 * value,//количество приемов в день
                    unit_1 = x[id].unit_1
                };
                var r = GetByTableData(row);
                if (r == null)
                {
                    return new KeyValuePair<string, List<ScheduleItem>>(id, new List<ScheduleItem>() { row });
                }
                return r;
            }
            return null;
        }

        private static System.Collections.Generic.HashSet<System.UInt32> _pdc = null;
        /// <summary>
        /// Loaded once from the three roots below and returned as the shared set itself, unlike
        /// DurationExcept, which hands out copies.
        /// </summary>
        public static System.Collections.Generic.HashSet<System.UInt32> PDC
        {
            get
            {
                if (_pdc == null)
                {
                    _pdc = new System.Collections.Generic.HashSet<uint>();
                    // Here no graph entry is removed, so the roots' own entries stay in the
                    // result.
                    var resp = CoreApi.UmkbApi.Umkb.GetSemanticBigId(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestGetSemanticBigId()
                    {
                        Deep = 10,
                        Lib = new System.Collections.Generic.List<System.UInt16>() { 0x1A },//UMKB.Lib.DrugMethodsId 26
                        Level = new System.Collections.Generic.List<System.UInt16>() { 1050, 1051 },
                        LibId = new System.Collections.Generic.List<string>() { "690001142", "690000983", "690001027" },//690001142 - Форма выпуска таблеток для приема внутрь | 690000983 - Форма выпуска кишечнорастворимых таблеток | 690001027 - Форма выпуска диспергируемых таблеток 
                        Route = 0
                    });
                    // Only a present alert with a code other than "200" throws.
                    if (resp.Alert != null && resp.Alert.Code != "200")
                    {
                        throw new System.Exception("UMKB GetGraph: " + resp.Alert.Message);
                    }
                    // Names are stored in "ru" only when that entry already exists.
                    SetCacheNames(resp.Names, "ru");
                    foreach (var g in resp.Graph)
                    {
                        // Type 1 entries contribute their Id and all other entries their IdB, so
                        // both kinds of ids end up in the same set.
                        if (g.Type == 1)
                        {
                            _pdc.Add(g.Id);
                        }
                        else {
                            _pdc.Add(g.IdB);
                        }
                    }
                }
                return _pdc;
            }
        }

        /// <summary>
        /// Lookup result by id: value is the full text, valueshort the short text when one exists;
        /// alert stays null on success.
        /// </summary>
        public class ResponseName
        {
            public Alert alert { get; set; }
            public string value { get; set; }
            public string valueshort { get; set; }
        }

        /// <summary>
        /// Lookup result by text: value holds the id found; alert stays null on success.
        /// </summary>
        public class ResponseId
        {
            public Alert alert { get; set; }
            public uint value { get; set; }
        }
        /// <summary>
        /// Looks up a dosage form's full and short text by full id, such as 690000005.
        /// </summary>
        public static ResponseName GetLF(uint BigId, string locale)
        {
            ResponseName responseName = new ResponseName();
            locker.EnterReadLock();
            try
            {
                // An unknown locale returns an empty response with no alert, while a null or empty
                // one falls back to "ru" below.
                if (!string.IsNullOrEmpty(locale) && !_locales.ContainsKey(locale))
                {
                    return responseName;
                }
                // After the previous check this branch runs only for a null or empty locale;
                // locale keys are compared as given, without lowercasing.
                if (string.IsNullOrEmpty(locale) || !_locales.ContainsKey(locale))
                {
                    locale = "ru";
                }
                // A missing full name gives 404 even when a short name exists for the id.
                if (_locales.ContainsKey(locale) && _locales[locale].IdDosageForms.ContainsKey(BigId))
                {
                    responseName.value = _locales[locale].IdDosageForms[BigId];
                    if (_locales[locale].IdDosageFormsShort.ContainsKey(BigId))
                    {
                        responseName.valueshort = _locales[locale].IdDosageFormsShort[BigId];
                    }
                }
                else
                {
                    responseName.alert = new Alert() { Code = "404", Level = "Not Found" };
                }
            }
            catch (System.Exception e)
            {
                responseName.alert = new Alert() { Code = "500", Message = e.Message, Level = "error" };
            }
            finally
            {
                locker.ExitReadLock();
            }
            return responseName;
        }

        /// <summary>
        /// Resolves a dosage form text to its full id, trying full names first and then short
        /// names; both maps hold full ids.
        /// </summary>
        public static ResponseId GetLF(string Name, string locale)
        {
            ResponseId responseName = new ResponseId();
            if (string.IsNullOrEmpty(Name))
            {
                responseName.alert = new Alert() { Code = "404", Level = "Not Found" };
                return responseName;
            }
            locker.EnterReadLock();
            try
            {
                // Unlike GetLF(uint), an unknown locale falls back to "ru" here instead of
                // returning an empty response.
                if (string.IsNullOrEmpty(locale) || !_locales.ContainsKey(locale))
                {
                    locale = "ru";
                }
                if (_locales.ContainsKey(locale) && _locales[locale].DosageFormsId.ContainsKey(Name))
                {
                    responseName.value = _locales[locale].DosageFormsId[Name];
                }
                else if (_locales.ContainsKey(locale) && _locales[locale].DosageFormsIdShort.ContainsKey(Name))
                {
                    responseName.value = _locales[locale].DosageFormsIdShort[Name];
                }
                else
                {
                    responseName.alert = new Alert() { Code = "404", Level = "Not Found" };
                }
            }
            catch (System.Exception e)
            {
                responseName.alert = new Alert() { Code = "500", Message = e.Message, Level = "error" };
            }
            finally
            {
                locker.ExitReadLock();
            }
            return responseName;
        }

        /// <summary>
        /// Returns the drug method text for a full id; a missing or empty text both give 404.
        /// </summary>
        public static ResponseName GetDrugMethods(uint BigId, string locale)
        {
            ResponseName responseName = new ResponseName();
            locker.EnterReadLock();
            try
            {
                if (string.IsNullOrEmpty(locale) || !_locales.ContainsKey(locale))
                {
                    locale = "ru";
                }
                if (_locales.ContainsKey(locale) && _locales[locale].IdDrugMethods.ContainsKey(BigId) && !string.IsNullOrEmpty(_locales[locale].IdDrugMethods[BigId]))
                {
                    responseName.value = _locales[locale].IdDrugMethods[BigId];
                }
                else
                {
                    responseName.alert = new Alert() { Code = "404", Level = "Not Found" };
                }
            }
            catch (System.Exception e)
            {
                responseName.alert = new Alert() { Code = "500", Message = e.Message, Level = "error" };
            }
            finally
            {
                locker.ExitReadLock();
            }
            return responseName;
        }

        /// <summary>
        /// Resolves a drug method text, full or short, to its full id.
        /// </summary>
        public static ResponseId GetDrugMethods(string Name, string locale)
        {
            ResponseId responseName = new ResponseId();
            if (string.IsNullOrEmpty(Name))
            {
                responseName.alert = new Alert() { Code = "404", Level = "Not Found" };
                return responseName;
            }
            // Only a null or empty locale falls back to "ru"; an uncached locale name gives 404
            // instead.
            if (string.IsNullOrEmpty(locale))
            {
                locale = "ru";
            }
            locker.EnterReadLock();
            try
            {
                if (_locales.ContainsKey(locale) && _locales[locale].DrugMethodsId.ContainsKey(Name))
                {
                    responseName.value = _locales[locale].DrugMethodsId[Name];
                }
                else
                {
                    responseName.alert = new Alert() { Code = "404", Level = "Not Found" };
                }
            }
            catch (System.Exception e)
            {
                responseName.alert = new Alert() { Code = "500", Message = e.Message, Level = "error" };
            }
            finally
            {
                locker.ExitReadLock();
            }
            return responseName;
        }

        /// <summary>
        /// Id is the unit number without the library prefix, such as 12 for 560000012, matching how
        /// LocaleInit keys IdUnits.
        /// </summary>
        public static ResponseName GetUnit(uint Id, string locale)
        {
            ResponseName responseName = new ResponseName();
            locker.EnterReadLock();
            try
            {
                if (string.IsNullOrEmpty(locale) || !_locales.ContainsKey(locale))
                {
                    locale = "ru";
                }

                // The locale was replaced by "ru" when missing, so this fails only if "ru" itself
                // was never initialized.
                if (_locales.ContainsKey(locale))
                {
                    if (_locales[locale].IdUnits != null && _locales[locale].IdUnits.ContainsKey(Id))
                    {
                        responseName.value = _locales[locale].IdUnits[Id];
                    }
                    else
                    {
                        responseName.alert = new Alert() { Code = "404", Level = "Not Found" };
                    }
                    // The short text is looked up independently, so valueshort can be filled even
                    // when the full name was not found and alert is 404.
                    if (_locales[locale].IdUnitsShort != null && _locales[locale].IdUnitsShort.ContainsKey(Id))
                    {
                        responseName.valueshort = _locales[locale].IdUnitsShort[Id];
                    }
                }
                else
                {
                    responseName.alert = new Alert() { Code = "404", Level = "Not Found" };
                }
            }
            catch (System.Exception e)
            {
                responseName.alert = new Alert() { Code = "500", Message = "Cache.GetUnit: " + e.Message, Level = "error" };
            }
            finally
            {
                locker.ExitReadLock();
            }
            return responseName;
        }

        /// <summary>
        /// Resolves a unit text, full first and then short, to the unit number without the library
        /// prefix.
        /// </summary>
        public static ResponseId GetUnit(string Name, string locale)
        {
            ResponseId responseName = new ResponseId();
            if (string.IsNullOrEmpty(Name))
            {
                responseName.alert = new Alert() { Code = "404", Level = "Not Found" };
                return responseName;
            }
            locker.EnterReadLock();
            try
            {
                if (string.IsNullOrEmpty(locale) || !_locales.ContainsKey(locale))
                {
                    locale = "ru";
                }

                if (_locales.ContainsKey(locale))
                {
                    // The null checks cannot fail for maps built by LocaleInit, since LocaleItems
                    // initializes every map.
                    if (_locales[locale].UnitsId != null && _locales[locale].UnitsId.ContainsKey(Name))
                    {
                        responseName.value = _locales[locale].UnitsId[Name];
                    }
                    else if (_locales[locale].UnitsShortId != null && _locales[locale].UnitsShortId.ContainsKey(Name))
                    {
                        responseName.value = _locales[locale].UnitsShortId[Name];
                    }
                    else
                    {
                        responseName.alert = new Alert() { Code = "404", Level = "Not Found" };
                    }
                }
                else
                {
                    responseName.alert = new Alert() { Code = "404", Level = "Not Found" };
                }
            }
            catch (System.Exception e)
            {
                responseName.alert = new Alert() { Code = "500", Message = e.Message, Level = "error" };
            }
            finally
            {
                locker.ExitReadLock();
            }
            return responseName;
        }

        /// <summary>
        /// Сохранение значений полученных значений UMKB.GetNameDetailsDB для значений semantic
        /// </summary>
        /// <param name="TableData"></param>
        public static Alert SetCacheNames(Dictionary<uint, string> names, string locale)
        {
            // Stores id names into one locale's Names table; does nothing when that locale has no
            // entry, and returns an Alert only on an exception.
            if (string.IsNullOrEmpty(locale))
            {
                locale = "ru";
            }
            if (names == null || names.Count < 1)
            {
                return null;
            }
            Alert alert = null;
            locker.EnterWriteLock();
            try
            {
                // The locale string is used as given, without the lowercasing LocaleInit applies
                // to its keys.
                if (_locales.ContainsKey(locale))
                {
                    foreach (var item in names)
                    {
                        if (!string.IsNullOrEmpty(item.Value))//если нет значения - смысла хранитьнет (отдадим уид)
                        {
                            // Ids are stored in decimal form, the form GetCacheNameBigId expects.
                            string key = item.Key.ToString();
                            // The first name stored for an id is kept; a later different name for
                            // the same id is ignored.
                            if (!_locales[locale].Names.ContainsKey(key))
                            {
                                _locales[locale].Names.Add(key, item.Value);
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                alert = new Alert() { Code = "500", Level = "error", Message = "Cache.SetNames: " + e.Message };
            }
            finally
            {
                locker.ExitWriteLock();
            }
            return alert;
        }

        /// <summary>
        /// Получение имени по BigId (если закэшировано)
        /// </summary>
        /// <param name="TableData"></param>
        public static string GetCacheNameBigId(string BigId, string locale)
        {
            // Returns the cached name or null; an unknown or empty locale falls back to "ru", and
            // any exception is swallowed into a null result.
            if (string.IsNullOrEmpty(BigId))
            {
                return null;
            }
            string name = null;
            locker.EnterReadLock();
            try
            {
                if (string.IsNullOrEmpty(locale) || !_locales.ContainsKey(locale))
                {
                    locale = "ru";
                }
                if (_locales.ContainsKey(locale) && _locales[locale].Names.ContainsKey(BigId))
                {
                    name = _locales[locale].Names[BigId];
                }
            }
            catch { }
            finally
            {
                locker.ExitReadLock();
            }
            return name;
        }

        /// <summary>
        /// Название на латинском для формы выданное препарату (имени)
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static string GetMNNNominative(System.UInt64 longId)
        {
            // Read under the lock, since MNNInitialize adds names under the write lock.
            locker.EnterReadLock();
            try
            {
                // The key must already be in MasterId * 10000 + 52 form, such as 1230052.
                if (_mnn.Nominative.ContainsKey(longId))
                {
                    return _mnn.Nominative[longId];
                }
                return null;
            }
            finally
            {
                locker.ExitReadLock();
            }
        }

        /// <summary>
        /// Название на латинском для формы выданное препарату (имени)
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        [Obsolete]
        public static string GetMNNNominative(System.UInt32 bigId)
        {
            // Converts a full id into the MNN key: 520000123 minus 520000000 gives MasterId 123,
            // then 123 * 10000 + 52 = 1230052.
            System.UInt64 longId = ((System.UInt64)bigId - 520000000) * 10000 + 0x34;
            return GetMNNNominative(longId);
        }

        /// <summary>
        /// Название на латинском для формы выданное препарату (родительный падеж)
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static string GetMNNGenitive(System.UInt64 longId)
        {
            // Read under the lock, since MNNInitialize adds names under the write lock.
            locker.EnterReadLock();
            try
            {
                // The key must already be in MasterId * 10000 + 52 form, as MNNInitialize builds
                // it.
                if (_mnn.Genitive.ContainsKey(longId))
                {
                    return _mnn.Genitive[longId];
                }
                return null;
            }
            finally
            {
                locker.ExitReadLock();
            }
        }

        /// <summary>
        /// Название на латинском для формы выданное препарату (родительный падеж)
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        [Obsolete]
        public static string GetMNNGenitive(System.UInt32 bigId)
        {
            // Same conversion as the nominative overload: 520000123 maps to 1230052.
            System.UInt64 longId = ((System.UInt64)bigId - 520000000) * 10000 + 0x34;
            return GetMNNGenitive(longId);
        }

        /// <summary>
        /// Names is null when Alert is set; on success Alert stays null and Names has one entry per
        /// drug.
        /// </summary>
        public class ResponseMNNName
        {
            public Alert Alert { get; set; }
            public List<string> Names { get; set; }
        }

        /// <summary>
        /// Получение MNN по tn (обходим umkb.GetName)
        /// </summary>
        /// <param name="drugs"></param>
        /// <returns></returns>
        public async static Task<ResponseMNNName> GetMNNFromTNFP(List<Drugs.Models.Drug> drugs)
        {
            // Maps each distinct drug id to an id in library 52: ids already in that library map
            // to themselves, and the rest start at 0 until the semantic query below resolves them.
            Dictionary<string, uint> TNFPToDV = new Dictionary<string, uint>();
            // Ids that still need their library 52 id; they are sent to the service in one
            // request.
            List<string> notFill = new List<string>();//не заполнены notempty - недостаточно существующих ТНФП (id => 52)
            try
            {
                foreach (var d in drugs)
                {
                    if (!string.IsNullOrWhiteSpace(d.id) && !TNFPToDV.ContainsKey(d.id)) //TNFPToDV - tn in DV
                    {
                        // A failed parse leaves id at 0, whose library is 0, so such strings are
                        // queued for the semantic lookup as well.
                        UInt32.TryParse(d.id, out uint id);
                        // Example: 520000123 / 10000000 is 52, so it maps to itself; 690000005
                        // gives 69 and is queued.
                        if (id / 10000000 == 52)
                        {
                            TNFPToDV.Add(d.id, id);
                        }
                        else
                        {
                            TNFPToDV.Add(d.id, 0);
                            notFill.Add(d.id);
                        }
                    }
                }
                // The service is called only when at least one id is unresolved.
                if (notFill.Count > 0)//добиваем недостоющий id 52
                {
                    var x = await CoreApi.UmkbApi.UmkbAsync.GetSemanticBigId(new UMKBCoreAPI.Models.Api.Requests.Umkb.RequestGetSemanticBigId()
                    {
                        Lib = new System.Collections.Generic.List<System.UInt16>() { 0x34, 0x3E, 0x43 },
                        Level = new System.Collections.Generic.List<System.UInt16>() { 1600, 1607 },
                        LibId = new System.Collections.Generic.List<string>(notFill),
                        Route = 1,
                        Deep = 1,
                        SelectLevelB = new System.Collections.Generic.HashSet<System.UInt16>() { 241, 246, 248, 254, 249, 239 }
                    });
                    // A missing alert or code is reported as a 400 alert, while a service failure
                    // passes the service's own alert through unchanged.
                    if (x.Alert == null || string.IsNullOrWhiteSpace(x.Alert.Code))
                    {
                        return new ResponseMNNName() { Alert = new Alert() { Code = "400", Level = "error", Message = "UMKB.GetSemantic: return Alert null" } };
                    }
                    if (x.Alert.Code != "200")
                    {
                        return new ResponseMNNName() { Alert = x.Alert };
                    }
                    if (x.Graph == null || x.Graph.Count < 0)
                    {
                        return new ResponseMNNName() { Alert = new Alert() { Code = "400", Level = "error", Message = "UMKB.GetSemantic: return Result null" } };
                    }
                    foreach (var i in x.Graph)
                    {
                        // Edges with Deep 0 are skipped; only edges leading from a known drug id
                        // to a library 52 id are used.
                        if (i.Deep != 0)
                        {
                            string idA = i.IdA.ToString();
                            // IdA is compared in decimal form, so it matches only drug ids written
                            // the same way. If several edges qualify, the last one wins.
                            if (TNFPToDV.ContainsKey(idA) && i.IdB / 10000000 == 52)
                            {
                                TNFPToDV[idA] = i.IdB;
                            }
                        }
                    }
                }
                // Built in the order of drugs, one name per drug, including repeated ids.
                List<string> names = new List<string>();
                foreach (var d in drugs)
                {
                    if (d.id != null && TNFPToDV.ContainsKey(d.id))
                    {
                        // The mapped value is a uint, so this calls the UInt32 overload, which
                        // converts the full id into the MNN key before the lookup.
                        string name = GetMNNGenitive(TNFPToDV[d.id]);
                        if (!string.IsNullOrWhiteSpace(name))
                        {
                            names.Add(name);
                            continue;
                        }
                        // The nominative form is used only when no genitive form is cached.
                        name = GetMNNNominative(TNFPToDV[d.id]);
                        if (!string.IsNullOrWhiteSpace(name))
                        {
                            names.Add(name);
                            continue;
                        }
                    }
                    // With no cached Latin name, the drug's own mnnname is used, else its name,
                    // added as is even when empty.
                    if (!string.IsNullOrWhiteSpace(d.mnnname))
                    {
                        names.Add(d.mnnname);
                    }
                    else
                    {
                        names.Add(d.name);
                    }
                }
                return new ResponseMNNName() { Names = names };
            }
            catch (System.Exception ex)
            {
                // Any exception, including a null drugs list, becomes a 500 alert with no names.
                return new ResponseMNNName() { Alert = new Alert() { Code = "500", Level = "error", Message = ex.Message } };
            }
        }

    }
}
