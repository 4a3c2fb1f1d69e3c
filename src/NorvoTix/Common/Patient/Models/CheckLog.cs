using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using UMKBCoreAPI.Models.Api.Responses;

namespace NorvoTix.Common.Patient.Models
{
    /// <summary>
    /// Лог валидации рецепта
    /// </summary>
    [BsonIgnoreExtraElements]
    public class CheckLog : ICloneable
    {
        /// <summary>
        /// ObjectId
        /// </summary>
        [BsonId, BsonIgnoreIfNull]
        public string id { get; set; }

        /// <summary>
        /// API response
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public Alert alert { get; set; }

        /// <summary>
        /// Атрибут Name для исключений
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public Dictionary<string, string> names { get; set; }

        /// <summary>
        /// Класс Description для исключений
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public Dictionary<string, List<string>> description { get; set; }

        /// <summary>
        /// Класс Guidance для исключений
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public Dictionary<string, List<string>> guidance { get; set; }

        /// <summary>
        /// Список литература
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public Dictionary<string, List<string>> literature { get; set; }

        /// <summary>
        /// Keyed the same way as description, guidance and literature. Clone copies each inner
        /// list, so the clone gets its own lists.
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public Dictionary<string, List<string>> outcome { get; set; }

        /// <summary>
        /// Список ссылок
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public Dictionary<string, string> urls { get; set; }

        /// <summary>
        /// Заголовок и текст предупреждения о несоответствии способа применения и дозы препарата
        /// с его назначением в соответствии с инструкцией по медицинскому применению
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string cautiontitle { get; set; }

        /// <summary>
        /// Дата
        /// </summary>
        [BsonElement("date"), BsonIgnoreIfNull]
        public long date { get; set; } = SMDateTime.Converter.GetNowUnixTime();

        /// <summary>
        /// идентификатор пользователя/сотрудника лечащего врача
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string userid { get; set; } = string.Empty;

        /// <summary>
        /// Идентификатор пациента
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string patientid { get; set; } = string.Empty;

        /// <summary>
        /// Пациент
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public Patient patient { get; set; }

        /// <summary>
        /// Контрольные замечания
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public List<NorvoTix.Checkup.Models.Warning> warnings { get; set; } = new List<NorvoTix.Checkup.Models.Warning>();

        /// <summary>
        /// Индикаторы протоколов
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public Dictionary<string, string> hinttype { get; set; }

        /// <summary>
        /// Хэши протоколов для которых нужно вывести индикацию
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public HashSet<string> cautionitems { get; set; } = new HashSet<string>();

        /// <summary>
        /// Openapi service name
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string service { get; set; } = "108";

        /// <summary>
        /// ключ
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string key { get; set; }

        /// <summary>
        /// для целей логирования
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string authkey { get; set; }

        /// <summary>
        /// для целей логирования
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string device_id { get; set; }

        /// <summary>
        /// Ссылка на обращение для сохранения результата оценки на стороне МИС
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string misurl { get; set; }

        /// <summary>
        /// Идентификатор на стороне МИС
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string misid { get; set; }

        /// <summary>
        /// Протокол на стороне МИС
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string misprotocol { get; set; }

        /// <summary>
        /// Идентификатор учреждения
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string clinic_id { get; set; }

        /// <summary>
        /// Код учреждения
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string clinic_code { get; set; }

        /// <summary>
        /// Наименование учреждения
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string clinic_name { get; set; }

        /// <summary>
        /// Идентификатор подразделения
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string dep_id { get; set; }

        /// <summary>
        /// Код подразделения
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string dep_code { get; set; }

        /// <summary>
        /// Наименование подразделения
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string dep_name { get; set; }

        /// <summary>
        /// Идентификатор врача
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string doctor_id { get; set; }

        /// <summary>
        /// Код врача
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string doctor_code { get; set; }

        /// <summary>
        /// Имя врача
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string doctor_name { get; set; }

        /// <summary>
        /// Рецепт
        /// </summary>
        [BsonElement, BsonIgnoreIfNull, Obsolete]
        public string recipe { get; set; }

        /// <summary>
        /// Протокол
        /// </summary>
        [BsonElement, BsonIgnoreIfNull, Obsolete]
        public string protocol { get; set; }

        /// <summary>
        /// Список лекарств
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public List<Common.Drugs.Models.Drug> drugs { get; set; }

        /// <summary>
        /// Список лекарств для жидких лекарственных препаратов
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public List<Common.Drugs.Models.Drug> liquids { get; set; } = new List<Common.Drugs.Models.Drug>();

        /// <summary>
        /// Язык приложения, на котором выводить сообщения о результатах проверки (по умолчанию русский)
        /// </summary>
        [BsonElement, BsonIgnoreIfNull]
        public string lang { get; set; } = "ru";

        /// <summary>
        /// Требуемые поля для валидации protocol/recipe
        /// </summary>
        [BsonElement]
        public Dictionary<string, System.Collections.Generic.HashSet<string>> fields { get; set; } = new Dictionary<string, System.Collections.Generic.HashSet<string>>();

        /// <summary>
        /// Отменено
        /// </summary>
        [BsonElement, BsonIgnoreIfNull, Obsolete]
        public bool repeal { get; set; }

        /// <summary>
        /// Builds a copy whose collections can be changed without affecting this instance. Strings
        /// and scalars are shared or copied by value. Empty collections follow two rules:
        /// description, guidance, literature, outcome, hinttype, urls, names, alert, patient and
        /// drugs stay null in the clone when empty. cautionitems, fields, liquids and warnings keep
        /// the new empty instances from their initializers. For example, an empty non-null drugs
        /// list becomes null in the clone, while an empty liquids list becomes a fresh empty list.
        /// </summary>
        public object Clone()
        {
            // Immutable strings, longs and bools can be assigned directly. The obsolete recipe,
            // protocol and repeal fields are carried over too, so old records survive a clone
            // unchanged.
            CheckLog t = new CheckLog
            {
                authkey = authkey,
                cautiontitle = cautiontitle,
                clinic_code = clinic_code,
                clinic_id = clinic_id,
                clinic_name = clinic_name,
                date = date,
                dep_code = dep_code,
                dep_id = dep_id,
                dep_name = dep_name,
                device_id = device_id,
                doctor_code = doctor_code,
                doctor_id = doctor_id,
                doctor_name = doctor_name,
                id = id,
                key = key,
                lang = lang,
                misid = misid,
                misprotocol = misprotocol,
                misurl = misurl,
                patientid = patientid,
                protocol = protocol,
                recipe = recipe,
                repeal = repeal,
                service = service,
                userid = userid
            };
            // A new Alert is built from the six listed properties only. Any other state the source
            // Alert holds is not carried into the clone.
            if (alert != null)
                t.alert = new Alert { Code = alert.Code, ActionCode = alert.ActionCode, Level = alert.Level, Message = alert.Message, Sticky = alert.Sticky, Title = alert.Title };
            // The clone already starts with an empty set from the initializer, so a null or empty
            // source leaves that empty set in place. The new set uses the default string comparer.
            if (cautionitems != null && cautionitems.Count > 0)
                t.cautionitems = new HashSet<string>(cautionitems);
            if (description != null && description.Count > 0)
            {
                // A fresh outer dictionary is created. Each inner list is also copied, so adding
                // to a clone's list leaves the original unchanged. The string elements themselves
                // are shared.
                t.description = new Dictionary<string, List<string>>();
                // Add cannot hit a duplicate key here because the keys come from another
                // dictionary, which already keeps them unique.
                foreach (var x in description)
                    t.description.Add(x.Key, new List<string>(x.Value));
            }
            // A one-level copy is enough because both keys and values are strings.
            if (hinttype != null && hinttype.Count > 0)
                t.hinttype = new Dictionary<string, string>(hinttype);
            if (urls != null && urls.Count > 0)
                t.urls = new Dictionary<string, string>(urls);
            if (names != null && names.Count > 0)
                t.names = new Dictionary<string, string>(names);
            if (guidance != null && guidance.Count > 0)
            {
                t.guidance = new Dictionary<string, List<string>>();
                foreach (var x in guidance)
                    t.guidance.Add(x.Key, new List<string>(x.Value));
            }
            // No new dictionary is created here. Entries are added into the empty one the clone
            // got from the field initializer.
            if (fields != null && fields.Count > 0)
            {
                // Each inner set is copied, so the clone's field lists can be edited
                // independently.
                foreach (var x in fields)
                    t.fields.Add(x.Key, new System.Collections.Generic.HashSet<string>(x.Value));
            }
            if (literature != null && literature.Count > 0)
            {
                t.literature = new Dictionary<string, List<string>>();
                foreach (var x in literature)
                    t.literature.Add(x.Key, new List<string>(x.Value));
            }
            if (outcome != null && outcome.Count > 0)
            {
                t.outcome = new Dictionary<string, List<string>>();
                foreach (var x in outcome)
                    t.outcome.Add(x.Key, new List<string>(x.Value));
            }
            // Deep-copying depends on Patient's own Clone. The result is cast back because Clone
            // returns object.
            if (patient != null)
                t.patient = (Patient)patient.Clone();

            if (drugs != null && drugs.Count > 0)
            {
                // Capacity is preset to the source count, so the list does not grow while being
                // filled.
                t.drugs = new List<Common.Drugs.Models.Drug>(drugs.Count);
                // Each Drug is copied through its own Clone instead of sharing references with the
                // original.
                foreach (var x in drugs)
                    t.drugs.Add((Common.Drugs.Models.Drug)x.Clone());
            }
            // When the source is empty, the clone keeps the empty list from the initializer rather
            // than null.
            if (liquids != null && liquids.Count > 0)
            {
                t.liquids = new List<Common.Drugs.Models.Drug>(liquids.Count);
                foreach (var x in liquids)
                    t.liquids.Add((Common.Drugs.Models.Drug)x.Clone());
            }
            // Warnings are appended to the empty list from the clone's initializer, in the same
            // order, each one cloned individually.
            if (warnings != null && warnings.Count > 0)
            {
                foreach (var w in warnings)
                    t.warnings.Add((NorvoTix.Checkup.Models.Warning)w.Clone());

            }
            // Returned as object to satisfy ICloneable, so callers must cast it to CheckLog.
            return t;
        }
    }
}
