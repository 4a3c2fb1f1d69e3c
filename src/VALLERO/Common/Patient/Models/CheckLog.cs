/*
 * MongoDB document for one check run: who ran it, the patient snapshot and drugs checked, and the
 * resulting names, texts, warnings, alert and caution items. Every member carries BsonElement, so
 * all are stored, with id as the document key. Defaults differ from member to member, so callers
 * cannot assume that every collection exists.
 */
using VALLERO.Common.Drugs.Models;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using NorvoTix.Checkup.Models;
using VALLERO.Common.Patient.Models;
using SMCommonUtils;
using UMKBRequests;

namespace VALLERO.Common.Patient.Models
{
    public class CheckLog
	{
        [BsonId]
        public string id { get; set; }
        /// <summary>
        /// Empty strings, not null, until assigned.
        /// </summary>
        [BsonElement]
        public string userid { get; set; } = String.Empty;
        [BsonElement]
        public string patientid { get; set; } = String.Empty;
        [BsonElement]
        public Dictionary<string, string> names { get; set; }
        /// <summary>
        /// Map of key to a list of text lines; it has no initializer, so it is null until set, as
        /// are names, literature, outcome, urls and hinttype.
        /// </summary>
        [BsonElement]
        public Dictionary<string, List<string>> description { get; set; }
        [BsonElement]
        public Dictionary<string, List<string>> literature { get; set; }
        [BsonElement]
        public Dictionary<string, List<string>> outcome { get; set; }
        [BsonElement]
        public Alert alert { get; set; } = null;
        [BsonElement]
        public Dictionary<string, string> urls { get; set; }
        /// <summary>
        /// Defaults to null, unlike liquids and warnings, which start empty, so code reading drugs
        /// must check for null first.
        /// </summary>
        [BsonElement]
        public List<Drug> drugs { get; set; } = null;
        [BsonElement]
        public List<Warning> warnings { get; set; } = new List<Warning>();
        /// <summary>
        /// A set, so adding the same item twice keeps one copy.
        /// </summary>
        [BsonElement]
        public HashSet<string> cautionitems { get; set; } = new HashSet<string>();
        [BsonElement]
        public string cautiontitle { get; set; }
        [BsonElement]
        public Patient patient { get; set; }
        /// <summary>
        /// Default string kept unless a caller or the stored document sets another value.
        /// </summary>
        [BsonElement]
        public string service { get; set; } = "108";
        [BsonElement]
        public string recipe { get; set; } = null;
        [BsonElement]
        public string protocol { get; set; } = null;
        [BsonElement]
        public List<Drug> liquids { get; set; } = new List<Drug>();
        [BsonElement]
        public string lang { get; set; } = "ru";
        /// <summary>
        /// The initializer runs at construction, so a new log is stamped with the local time from
        /// DateTime.Now, converted by SMCommonUtils.Converter into a long.
        /// </summary>
        [BsonElement]
        public long date { get; set; } = SMCommonUtils.Converter.DateTimeToInt64(DateTime.Now);
        [BsonElement]
        public bool repeal { get; set; } = false;
        [BsonElement]
        public Dictionary<string, string> hinttype { get; set; }
        [BsonElement]
        public string key { get; set; }
        [BsonElement]
        public string authkey { get; set; }
        [BsonElement]
        public string misurl { get; set; }
        [BsonElement]
        public string device_id { get; set; }
        [BsonElement]
        public string misid { get; set; }
        [BsonElement]
        public string misprotocol { get; set; }
        [BsonElement]
        public string clinic_id { get; set; }
        [BsonElement]
        public string clinic_code { get; set; }
        [BsonElement]
        public string clinic_name { get; set; }
        [BsonElement]
        public string dep_id { get; set; }
        [BsonElement]
        public string dep_code { get; set; }
        [BsonElement]
        public string dep_name { get; set; }
        [BsonElement]
        public string doctor_id { get; set; }
        [BsonElement]
        public string doctor_code { get; set; }
        [BsonElement]
        public string doctor_name { get; set; }
    }
}
