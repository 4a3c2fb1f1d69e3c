/*
 * Exercises the Cache lookups against the knowledge base that Kb.Init loads. The tests cover
 * units, dosage forms and routes looked up by id and by text, with fallback to ru and 404 alerts
 * on a miss. They also cover names cached by big id, Latin drug names, schedule tables stored by
 * uid and found by their rows, and the duration and frequency route tables, whose rows carry ids
 * encrypted with the given Encryptor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorvoTix.Common;
using NorvoTix.Common.MIS.Models;
using UMKBCryptography;
using Xunit;
using Drug = NorvoTix.Common.Drugs.Models.Drug;

namespace Tests
{
    public class ReferenceTests
    {
        /// <summary>
        /// Kb.Init runs Config.Initialize only on its first call in the run; each later call just
        /// asserts that the first result was null.
        /// </summary>
        public ReferenceTests() => Kb.Init();

        [Fact]
        public void LookupsByIdAndByNameOrShortName()
        {
            var unit = Cache.GetUnit(43, "en");
            // Lookup by id gives the locale's full name in value and its short name in valueshort;
            // alert stays null on a hit.
            Assert.Equal(("milligram", "mg", null), (unit.value, unit.valueshort, unit.alert));
            // Lookup by text works in reverse: the full name миллиграмм or the short name мг both
            // give id 43 in value.
            Assert.Equal(43u, Cache.GetUnit("миллиграмм", "ru").value);
            Assert.Equal(43u, Cache.GetUnit("мг", "ru").value);

            // Dosage forms and routes are keyed by the full big id, for example 690000948, where
            // units use the short id 43.
            var form = Cache.GetLF(690000948, "ru");
            Assert.Equal(("Таблетки", "табл."), (form.value, form.valueshort));
            Assert.Equal(690000948u, Cache.GetLF("Tablets", "en").value);
            Assert.Equal(690000948u, Cache.GetLF("табл.", "ru").value);

            Assert.Equal("Intravenous", Cache.GetDrugMethods(260000081, "en").value);
            Assert.Equal(260000081u, Cache.GetDrugMethods("Внутривенно", "ru").value);
            Assert.Equal(260000081u, Cache.GetDrugMethods("i.v.", "en").value);

            Assert.Contains("260001898", Cache.SystemSP);
            Assert.Contains("260001899", Cache.SystemSP);
            Assert.DoesNotContain("260001897", Cache.SystemSP);
        }

        [Fact]
        public void CachedNamesByBigId()
        {
            // SetCacheNames returns null on success; a name stored under ru is then given for de
            // too, and an id never stored gives null.
            Assert.Null(Cache.SetCacheNames(new Dictionary<uint, string> { { 260002108, "Внутривенно капельно" } }, "ru"));

            Assert.Equal("Внутривенно капельно", Cache.GetCacheNameBigId("260002108", "ru"));
            Assert.Equal("Внутривенно капельно", Cache.GetCacheNameBigId("260002108", "de"));
            Assert.Null(Cache.GetCacheNameBigId("260002109", "ru"));
        }

        [Fact]
        public void LookupsFallBackToRuAndAnswer404OnAMiss()
        {
            // Unit 342 has no en texts, so both name and short name fall back to ru; the same
            // fallback serves a locale the base lacks (de) and a null locale.
            Assert.Equal(("таблетка", "табл."), (Cache.GetUnit(342, "en").value, Cache.GetUnit(342, "en").valueshort));
            Assert.Equal("Наружно", Cache.GetDrugMethods(260000082, "en").value);
            Assert.Equal("миллиграмм", Cache.GetUnit(43, "de").value);
            Assert.Equal("Таблетки", Cache.GetLF(690000948, null).value);
            // Text lookup in a locale the base lacks still matches the ru short name.
            Assert.Equal(43u, Cache.GetUnit("мг", "de").value);

            // A miss does not return null: the lookup gives an object whose alert carries code
            // 404, by id and by text alike.
            Assert.Equal("404", Cache.GetUnit(9999, "ru").alert.Code);
            Assert.Equal("404", Cache.GetUnit("фунт", "ru").alert.Code);
            Assert.Equal("404", Cache.GetLF(690009999, "ru").alert.Code);
            Assert.Equal("404", Cache.GetLF("Капли", "ru").alert.Code);
            Assert.Equal("404", Cache.GetDrugMethods(260009999, "ru").alert.Code);
            Assert.Equal("404", Cache.GetDrugMethods("в/в", "de").alert.Code);
        }

        [Fact]
        public async Task LatinNamesOfDrugs()
        {
            // Latin names are keyed by MasterId * 10000 + library, so drug 520000002 (library 52,
            // MasterId 2) maps to 2 * 10000 + 52 = 20052, whose genitive is Ibuprofeni.
            Assert.Null(Cache.MNNInitialize());
            Assert.Equal("Paracetamolum", Cache.GetMNNNominative(1UL * 10000 + 52));
            Assert.Equal("Ibuprofeni", Cache.GetMNNGenitive(2UL * 10000 + 52));

            // Results keep the input order: the ids 520000002, 620000001 and 620000002 resolve to
            // names in the base; a drug with mnnname gives that; one with only a name, or with no
            // id, gives its name.
            var answer = await Cache.GetMNNFromTNFP(new List<Drug>
            {
                new Drug { id = "520000002" },
                new Drug { id = "620000001" },
                new Drug { id = "620000002" },
                new Drug { id = "620000099", mnnname = "Coffeinum", name = "Кофеин" },
                new Drug { id = "620000098", name = "Aqua" },
                new Drug { name = "Glucosum" }
            });

            Assert.Null(answer.Alert);
            Assert.Equal(new[] { "Ibuprofeni", "Paracetamoli", "Amoxicillinum", "Coffeinum", "Aqua", "Glucosum" }, answer.Names);
        }

        [Fact]
        public void ScheduleTablesByUidAndByRows()
        {
            var daily = new List<ScheduleItem> { new ScheduleItem { type = "Regular", unit_1 = "200", value_1 = 3 } };
            var twice = new List<ScheduleItem>
            {
                new ScheduleItem { type = "TimeDay", unit_1 = "201", value_1 = 8 },
                new ScheduleItem { type = "TimeDay", unit_1 = "201", value_1 = 20 }
            };
            Assert.Null(Cache.SetTableData(new Dictionary<string, List<ScheduleItem>> { { "daily", daily }, { "twice", twice } }));

            Assert.Equal(3, Cache.GetTableData("daily").Single().value_1);
            Assert.Null(Cache.GetTableData("none"));
            // Asking for several uids returns only the stored ones, so none is left out rather
            // than mapped to null.
            Assert.Equal(new[] { "daily", "twice" }, Cache.GetTableData(new HashSet<string> { "daily", "twice", "none" }).Keys.OrderBy(x => x));

            // CheckTableData splits the asked uids into stored (Contains) and not stored (Except);
            // each of the two single-list variants is checked on its own list.
            var check = Cache.CheckTableData(new[] { "daily", "none" });
            Assert.Equal(new[] { "daily" }, check.Contains);
            Assert.Equal(new[] { "none" }, check.Except);
            Assert.Equal(new[] { "twice" }, Cache.CheckContainsTableData(new List<string> { "twice", "none" }).Contains);
            Assert.Equal(new[] { "none" }, Cache.CheckExceptTableData(new List<string> { "twice", "none" }).Except);

            // The reverse lookup compares row contents, not references: fresh rows equal in type,
            // unit and value find their table, while a list with one differing value (21 instead
            // of 20) finds none, so every row must match.
            Assert.Equal("daily", Cache.GetByTableData(new ScheduleItem { type = "Regular", unit_1 = "200", value_1 = 3 })?.Key);
            Assert.Equal("twice", Cache.GetByTableData(twice.Select(x => new ScheduleItem { type = x.type, unit_1 = x.unit_1, value_1 = x.value_1 }).ToList())?.Key);
            Assert.Null(Cache.GetByTableData(new List<ScheduleItem> { twice[0], new ScheduleItem { type = "TimeDay", unit_1 = "201", value_1 = 21 } }));
        }

        [Fact]
        public void RouteAndIntervalTables()
        {
            // Returned rows carry ids encrypted with this encryptor, so the expected ids are
            // computed with it too.
            var encryptor = new Encryptor("test-key");

            // DurationExcept must hold exactly these two ids, while PDC needs only to contain the
            // four listed.
            Assert.Equal(new HashSet<uint> { 260001919, 260001920 }, Cache.DurationExcept);
            Assert.Superset(new HashSet<uint> { 690001142, 690000983, 690001027, 260000080 }, Cache.PDC);

            Assert.True(Cache.ContainsXDuration(260002108u));
            Assert.False(Cache.ContainsXDuration("260002118"));
            // For 260002109 and input 3 the duration table gives an Interval row, unit 201, value
            // 6, whose id is the encrypted big id rather than the plain one; an id outside the
            // table (260002118) gives null.
            var duration = Cache.GetTableXDuration("260002109", 3, encryptor);
            Assert.Equal(("Interval", "201", 6.0), (duration.type, duration.unit_1, duration.value_1));
            Assert.Equal(encryptor.EncryptBigId("260002109"), duration.id);
            Assert.NotEqual("260002109", duration.id);
            Assert.Null(Cache.GetTableXDuration("260002118", 3, encryptor));

            Assert.True(Cache.ContainsXFreq(260002119u, "ru"));
            Assert.False(Cache.ContainsXFreq("260002108", "ru"));
            // With input 2, frequency 260002119 gives a Regular row, unit 200, value 4.
            var freq = Cache.GetTableXFreq("260002119", 2, encryptor, "ru");
            Assert.Equal(("Regular", "200", 4.0, encryptor.EncryptBigId("260002119")), (freq.type, freq.unit_1, freq.value_1, freq.id));

            // When no stored table matches, the primitive variants return the given big id as the
            // key and a single row that keeps the input value unchanged, here 5 and 7.
            var primitive = Cache.GetTableXDurationCheckPrimitive("260002108", 5, encryptor).Value;
            Assert.Equal(("260002108", 5.0), (primitive.Key, primitive.Value.Single().value_1));
            primitive = Cache.GetTableXFreqCheckPrimitive("260002118", 7, encryptor, "ru").Value;
            Assert.Equal(("260002118", 7.0), (primitive.Key, primitive.Value.Single().value_1));
        }

        [Fact]
        public void APrimitiveScheduleIsFoundByItsRowInTheCachedTables()
        {
            var encryptor = new Encryptor("test-key");
            // These tables hold exactly the rows the route tables produce: 260002119 with input 3
            // gives Regular/200/6, and 260002109 with input 2 gives Interval/201/4.
            Assert.Null(Cache.SetTableData(new Dictionary<string, List<ScheduleItem>>
            {
                { "every-8-hours", new List<ScheduleItem> { new ScheduleItem { type = "Regular", unit_1 = "200", value_1 = 6 } } },
                { "infusion-4-hours", new List<ScheduleItem> { new ScheduleItem { type = "Interval", unit_1 = "201", value_1 = 4 } } }
            }));

            // A matching stored table turns the key into that table's uid instead of the big id
            // returned when nothing matches.
            Assert.Equal("every-8-hours", Cache.GetTableXFreqCheckPrimitive("260002119", 3, encryptor, "ru")?.Key);
            Assert.Equal("infusion-4-hours", Cache.GetTableXDurationCheckPrimitive("260002109", 2, encryptor)?.Key);
        }
    }
}
