/*
 * Checks two contracts of the models. CheckLog.Clone must give a copy whose nested alert, patient,
 * drug and warning parts are separate objects. Drug and AnswerMisDosage must write or leave out
 * fields as asserted, under Newtonsoft.Json, System.Text.Json and the MongoDB BSON serializer.
 * Each test builds its objects itself and uses no cache.
 */
using System.Collections.Generic;
using MongoDB.Bson;
using NorvoTix.Checkup.Models;
using NorvoTix.Common.Drugs.Models;
using NorvoTix.Common.General.Models;
using NorvoTix.Common.Patient.Models;
using NorvoTix.Common.UnitsCalc.Models;
using UMKBCoreAPI.Models.Api.Responses;
using Xunit;

namespace Tests
{
    public class ModelTests
    {
        [Fact]
        public void CheckLogCloneCopiesPatientDrugsAndWarningsDeeply()
        {
            // Every level of nesting gets one value, so each change made to the copy below can be
            // checked against the original; a reference shared at any level would make the
            // matching assertion fail.
            var log = new CheckLog
            {
                alert = new Alert { Code = "200" },
                patient = new Patient { id = "p1", disease = { new Concept { id = "d1" } } },
                drugs = new List<Drug>
                {
                    new Drug
                    {
                        id = "d", calc = new Calc { dosage = new List<double> { 1 } },
                        dosage = new FDosage { dosage = { new Dosage { value_1 = 5 } } },
                        schedule = new Schedule { interval = new List<Interval> { new Interval { x = 2 } } }
                    }
                },
                warnings = { new Warning { id = "w", hint = { "h" }, subjects = { new WarningSubject { hidekeys = { "k" } } } } }
            };

            // The copy is changed at each level first, then the original is asserted untouched;
            // the ids read from the copy show that plain values were carried over.
            var copy = (CheckLog)log.Clone();
            copy.alert.Code = "500";
            copy.patient.disease[0].id = "d2";
            copy.drugs[0].calc.dosage[0] = 9;
            copy.drugs[0].dosage.dosage[0].value_1 = 9;
            copy.drugs[0].schedule.interval[0].x = 9;
            copy.warnings[0].hint.Add("h2");
            copy.warnings[0].subjects[0].hidekeys.Add("k2");

            Assert.Equal(("p1", "d", "w"), (copy.patient.id, copy.drugs[0].id, copy.warnings[0].id));
            Assert.Equal("200", log.alert.Code);
            Assert.Equal("d1", log.patient.disease[0].id);
            Assert.Equal(1, log.drugs[0].calc.dosage[0]);
            Assert.Equal(5, log.drugs[0].dosage.dosage[0].value_1);
            Assert.Equal(2, log.drugs[0].schedule.interval[0].x);
            Assert.Equal(new[] { "h" }, log.warnings[0].hint);
            Assert.Equal(new[] { "k" }, log.warnings[0].subjects[0].hidekeys);
        }

        [Fact]
        public void ModelsSerializeAsTheirAttributesDeclare()
        {
            var drug = new Drug { id = "d", name = "Aspirin", doctor_code = "doc", phantom = true, edit = true, fg_id = 5 };

            // Both JSON serializers must agree: name is written, while doctor_code, phantom and
            // fg_id are left out by each.
            foreach (var json in new[] { Newtonsoft.Json.JsonConvert.SerializeObject(drug), System.Text.Json.JsonSerializer.Serialize(drug) })
            {
                Assert.Contains("\"name\":\"Aspirin\"", json);
                Assert.DoesNotContain("doctor_code", json);
                Assert.DoesNotContain("phantom", json);
                Assert.DoesNotContain("fg_id", json);
            }

            // BSON has its own rules: edit, doctor_code and key are not stored, but solute must
            // appear even though this drug never sets it.
            var bson = drug.ToBsonDocument();
            Assert.Equal("Aspirin", bson["name"].AsString);
            Assert.False(bson.Contains("edit"));
            Assert.False(bson.Contains("doctor_code"));
            Assert.False(bson.Contains("key"));
            Assert.True(bson.Contains("solute"));

            // dosage_unit_id is left out even when it holds a value, and use_calc is never
            // written.
            var dosage = System.Text.Json.JsonSerializer.Serialize(new AnswerMisDosage { dosage_unit = "г", dosage_unit_id = 42 });
            Assert.Contains("\"dosage_unit\":", dosage);
            Assert.DoesNotContain("dosage_unit_id", dosage);
            Assert.DoesNotContain("use_calc", dosage);
        }
    }
}
