/*
 * Checks unit conversion and dosage parsing. Most theories run twice, with the flag choosing
 * between the Legacy alias and the current NorvoTix converter, so both must give the same numbers
 * and alert codes. Conversions go through a primary unit: ToPrimary maps a value and unit id into
 * it, and FromPrimary maps out of it. Simple chains the two and reports 200, 400 or 404 in
 * alert.Code. Dosage string parsing and dose calculation are tested only on the legacy
 * FormalizeDosage and FillCalc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorvoTix.Common.Drugs.Models;
using NorvoTix.Common.General.Models;
using NorvoTix.Common.UnitsCalc.Models;
using Xunit;
using Legacy = Common.UnitsCalc;
using Units = NorvoTix.Common.UnitsCalc;

namespace Tests
{
    public class UnitsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Kb.Init runs before every test and every
        /// test depends on the unit data it loads.
        /// </summary>
        public UnitsTests() => Kb.Init();

        /// <summary>
        /// Both implementations share this delegate signature, so a theory can switch between them
        /// with only the flag.
        /// </summary>
        private static Func<RequestConvert, AnswerSimple> Simple(bool legacy) => legacy ? Legacy.Converter.Simple : Units.Converter.Simple;

        private static Func<RequestConvert, Task<AnswerSimple>> SimpleMis(bool legacy) => legacy ? Legacy.Converter.SimpleMisAsync : Units.Converter.SimpleMisAsync;

        [Fact]
        public void ConversionByUnitIds()
        {
            // All four pairs, verifying or not, in either implementation, must give identical
            // results for known ids.
            foreach (var (toPrimary, fromPrimary) in new (Func<double, string, complexUnit>, Func<double, string, complexUnit>)[]
            {
                (Units.Converter.ToPrimary, Units.Converter.FromPrimary), (Units.Converter.ToPrimaryVerify, Units.Converter.FromPrimaryVerify),
                (Legacy.Converter.ToPrimary, Legacy.Converter.FromPrimary), (Legacy.Converter.ToPrimaryVerify, Legacy.Converter.FromPrimaryVerify)
            })
            {
                // 2500 in "43" gives 2.5 in primary "42", a factor of 1000.
                var primary = toPrimary(2500, "43");
                Assert.Equal(("42", 2.5), (primary.id, primary.value));
                // 2.5 in the primary gives 2,500,000 in "44", so one primary unit holds a million
                // "44".
                var target = fromPrimary(2.5, "44");
                Assert.Equal(("44", 2500000.0), (target.id, target.value));
            }
        }

        [Fact]
        public void UnitTablesThatFailedOnFirstUseLoadOnTheNextRead()
        {
            // A fresh copy of the library, whose unit caches are first read before Config.Initialize
            // gives them a client.
            var library = new System.Runtime.Loader.AssemblyLoadContext(null, true).LoadFromAssemblyPath(typeof(NorvoTix.Config).Assembly.Location);
            // The converters are looked up by name inside the collectible context, so their static
            // caches are separate from those this test class already initialized.
            var converters = new[] { "Common.UnitsCalc.Converter", "NorvoTix.Common.UnitsCalc.Converter" }.Select(x => library.GetType(x).GetMethod("ToPrimary")).ToList();
            // Invoke wraps the inner exception in a TargetInvocationException, hence ThrowsAny
            // rather than a specific type.
            converters.ForEach(toPrimary => Assert.ThrowsAny<Exception>(() => toPrimary.Invoke(null, new object[] { 2500.0, "43" })));

            Assert.Null(library.GetType("NorvoTix.Config").GetMethod("Initialize").Invoke(null, new object[] { Kb.Keys(), null, Kb.Path, null }));
            // The result's type belongs to the other load context and cannot be cast to the test's
            // complexUnit, so it is read through dynamic.
            converters.ForEach(toPrimary => Assert.Equal(2.5, ((dynamic)toPrimary.Invoke(null, new object[] { 2500.0, "43" })).value));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SimpleConvertsThroughThePrimaryUnit(bool legacy)
        {
            // 3 in "251" becomes 3000 in base "250", then 300 in "99", so one "99" equals ten
            // "250".
            var answer = Simple(legacy)(new RequestConvert { value = 3, originalunit = "251", targetunit = "99" });

            Assert.Equal("200", answer.alert.Code);
            Assert.Equal((3.0, 3000.0, "250", 300.0, "99"), (answer.originalvalue, answer.basevalue, answer.baseunit, answer.targetvalue, answer.targetunit));

            // The primary of "43" is "42", not "250", so there is no path between them: the answer
            // is 400 with no target value.
            answer = Simple(legacy)(new RequestConvert { value = 3, originalunit = "43", targetunit = "250" });
            Assert.Equal(("400", null), (answer.alert.Code, answer.targetvalue));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UnknownUnitsPassThroughOrAnswer404WhenVerified(bool legacy)
        {
            var converter = legacy ? (ToPrimary: (Func<double, string, complexUnit>)Legacy.Converter.ToPrimary, ToPrimaryVerify: (Func<double, string, complexUnit>)Legacy.Converter.ToPrimaryVerify)
                                   : (ToPrimary: Units.Converter.ToPrimary, ToPrimaryVerify: Units.Converter.ToPrimaryVerify);
            // The non-verifying call returns an unknown id and its value unchanged with no alert,
            // while the verifying call sets an alert.
            var passed = converter.ToPrimary(5, "9999");
            Assert.Equal(("9999", 5.0, null), (passed.id, passed.value, passed.alert));
            Assert.NotNull(converter.ToPrimaryVerify(5, "9999").alert);

            // An unknown source stops before the base step, so basevalue stays null.
            var answer = Simple(legacy)(new RequestConvert { value = 5, originalunit = "9999", targetunit = "42" });
            Assert.Equal("404", answer.alert.Code);
            Assert.Null(answer.basevalue);

            answer = Simple(legacy)(new RequestConvert { value = 5, originalunit = "43", targetunit = "9999" });
            // A known source with an unknown target still fills the base value: 5 in "43" gives
            // 0.005 in "42".
            Assert.Equal(("404", 0.005, null), (answer.alert.Code, answer.basevalue, answer.targetvalue));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task ConversionByUnitTexts(bool legacy)
        {
            // Text units are matched by name, and both the long and short names come back in the
            // default language.
            var answer = await SimpleMis(legacy)(new RequestConvert { value = 2500, originalunit = "мг", targetunit = "г" });

            Assert.Equal("200", answer.alert.Code);
            Assert.Equal((2500.0, 2.5, 2.5), (answer.originalvalue, answer.basevalue, answer.targetvalue));
            Assert.Equal(("миллиграмм", "мг"), (answer.originalunit, answer.originalunitshort));
            Assert.Equal(("грамм", "г"), (answer.baseunit, answer.baseunitshort));
            Assert.Equal(("грамм", "г"), (answer.targetunit, answer.targetunitshort));

            // lang switches the language used both to match the unit texts and to name the units
            // in the answer.
            answer = await SimpleMis(legacy)(new RequestConvert { value = 1, originalunit = "L", targetunit = "ml", lang = "en" });
            Assert.Equal((1000.0, "litre", "millilitre"), (answer.targetvalue, answer.originalunit, answer.targetunit));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task ConversionByUnitTextsAnswers400(bool legacy)
        {
            // A missing value, a missing target or an unrecognized unit text each give 400.
            Assert.Equal("400", (await SimpleMis(legacy)(new RequestConvert { originalunit = "мг", targetunit = "г" })).alert.Code);
            Assert.Equal("400", (await SimpleMis(legacy)(new RequestConvert { value = 1, originalunit = "мг" })).alert.Code);
            Assert.Equal("400", (await SimpleMis(legacy)(new RequestConvert { value = 1, originalunit = "фунт", targetunit = "г" })).alert.Code);
        }

        [Fact]
        public async Task DosageStrings()
        {
            // Each part is divided by the 5 ml volume and shown per 1 ml in grams: 10 mg / 5 =
            // 0.002 g and 5 mg / 5 = 0.001 g.
            var answer = await Legacy.FormalizeDosage.ParseForMisAsync(new MisParseRequest { fpdosage = "10мг+5мг/5мл" });

            Assert.Equal("200", answer.alert.Code);
            Assert.Equal(new[] { 0.002, 0.001 }, answer.dosage);
            Assert.Equal(("г", 1.0, "мл"), (answer.dosage_unit, answer.use_calc, answer.use_calc_unit));

            // The trailing unit applies to both numbers. ParseAsync reports the unit as id "42",
            // not as a name.
            answer = await Legacy.FormalizeDosage.ParseAsync("10+20mg", "en");
            Assert.Equal(new[] { 0.01, 0.02 }, answer.dosage);
            Assert.Equal((42u, "42"), (answer.dosage_unit_id, answer.dosage_unit));
        }

        [Fact]
        public async Task DosageStringWithDurationNamesItsUnit()
        {
            var answer = await Legacy.FormalizeDosage.ParseForMisAsync(new MisParseRequest { fpdosage = "2г/1л/12ч" });
            // The third segment becomes the duration, with its unit named in the request language.
            Assert.Equal(((double?)12, "ч"), (answer.use_duration, answer.use_duration_unit));

            answer = await Legacy.FormalizeDosage.ParseForMisAsync(new MisParseRequest { fpdosage = "100мг/5мл/24час", lang = "en" });
            // The Russian hour text in the string is still reported as "h" when lang is "en".
            Assert.Equal(((double?)24, "h"), (answer.use_duration, answer.use_duration_unit));
        }

        [Fact]
        public async Task PercentUnknownAndEmptyDosageStrings()
        {
            var percent = await Legacy.FormalizeDosage.ParseForMisAsync(new MisParseRequest { fpdosage = "5%" });
            // 5% is read as 5 g per 100 ml, so 0.05 g per ml.
            Assert.Equal(new[] { 0.05 }, percent.dosage);
            Assert.Equal(("г", "мл"), (percent.dosage_unit, percent.use_calc_unit));

            var unknown = await Legacy.FormalizeDosage.ParseAsync("10фунт", "ru");
            // An unknown unit is not an error: the answer is 200 with an empty dosage list.
            Assert.Equal(("200", 0), (unknown.alert.Code, unknown.dosage.Count));

            var empty = await Legacy.FormalizeDosage.ParseAsync("", "ru");
            Assert.Equal(("200", 0), (empty.alert.Code, empty.dosage.Count));
            empty = await Legacy.FormalizeDosage.ParseAsync("   ", "ru");
            Assert.Equal(("200", 0), (empty.alert.Code, empty.dosage.Count));

            // An empty segment after the slash is ignored rather than rejected.
            var emptyPart = await Legacy.FormalizeDosage.ParseAsync("10мг/", "ru");
            Assert.Equal(new[] { 0.01 }, emptyPart.dosage);
        }

        /// <summary>
        /// The nested collection initializer adds to the list FDosage already holds instead of
        /// replacing it.
        /// </summary>
        private static Drug Dosed(string unit, double value) =>
            new Drug { dosage = new FDosage { dosage = { new Dosage { id_1 = unit, value_1 = value } } } };

        [Fact]
        public void DoseCalculationForSimpleAndComplexUnits()
        {
            // Each drug's calc is filled in list order, so the indexes below match the inputs.
            var drugs = Legacy.FillCalc.FromDosage(new List<Drug> { Dosed("43", 500), Dosed("99", 3), Dosed("300", 2) });

            // 500 in "43" gives 0.5 in base "42".
            var simple = drugs[0].calc;
            Assert.Equal(new[] { 0.5 }, simple.dosage);
            Assert.Equal(("42", "43", "342", "342"), (simple.dosageBaseUnit, simple.dosageUnit, simple.countBaseUnit, simple.countUnit));

            // 3 in "99" is moved to "250" as 30, matching the factor of ten shown in
            // SimpleConvertsThroughThePrimaryUnit.
            var remapped = drugs[1].calc;
            Assert.Equal(new[] { 30.0 }, remapped.dosage);
            Assert.Equal(("250", "250", "168"), (remapped.dosageBaseUnit, remapped.dosageUnit, remapped.countBaseUnit));

            // Two-part unit "300" gives 0.002 in "42" per 1 "250" and leaves the duration unit
            // null.
            var perMl = drugs[2].calc;
            Assert.Equal(new[] { 0.002 }, perMl.dosage);
            Assert.Equal(("42", "43", 1.0, "250", "250", null), (perMl.dosageBaseUnit, perMl.dosageUnit, perMl.count, perMl.countBaseUnit, perMl.countUnit, perMl.durationUnit));
        }

        [Fact]
        public void DoseCalculationFillsTheDurationOfAThreePartUnit()
        {
            // Three-part unit "302" also fills a duration: 3 gives 0.003 in "42" per 1 "250" over
            // 1/24 of "200".
            var calc = Legacy.FillCalc.FromDosage(new List<Drug> { Dosed("302", 3) })[0].calc;

            Assert.Equal(new[] { 0.003 }, calc.dosage);
            Assert.Equal(("42", "43"), (calc.dosageBaseUnit, calc.dosageUnit));
            Assert.Equal((1.0, "250"), (calc.count, calc.countUnit));
            Assert.Equal((1.0 / 24, "200"), (calc.durationCount, calc.durationUnit));
        }
    }
}
