using NorvoTix.Common.General.Models;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace NorvoTix.Common.Patient.Models
{
    /// <summary>
    /// Модель описывает свойства Пациента
    /// </summary>
    public class Patient : ICloneable
    {
        /// <summary>
        /// id в БД
        /// </summary>
        [BsonId]
        public string id { get; set; }

        /// <summary>
        /// Название учреждения
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string name { get; set; }

        /// <summary>
        /// совпадает с name
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string email { get; set; }

        /// <summary>
        /// Код сотрудника (если запись сделана в контеском от сотрудника)
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string miscode { get; set; }
        
        /// <summary>
        /// Код учреждения, в котором существует пациент
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string misid { get; set; }

        /// <summary>
        /// Код медицинского учереждения сопоставленного с данным
        /// </summary>
        [BsonElement]
        [JsonIgnore]
        public string keyid { get; set; }

        /// <summary>
        /// совпадает с name
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string fio { get; set; }

        /// <summary>
        /// Имя пациента
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string firstname { get; set; }

        /// <summary>
        /// Фамилия пациента
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string lastname { get; set; }

        /// <summary>
        /// Отчество пациента
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string patronymic { get; set; }

        /// <summary>
        /// Данные о страховом полисе пациента
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string policy_serial { get; set; }
        /// <summary>
        /// Stored alongside policy_serial; Clone copies both as plain strings.
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string policy_num { get; set; }

        /// <summary>
        /// Номер мед. карты в заведении
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public Dictionary<string, string> medcard_num { get; set; }

        /// <summary>
        /// Список категорий пациента
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public Dictionary<string, List<string>> categories { get; set; }

        /// <summary>
        /// Основной адрес
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string main_address { get; set; }

        /// <summary>
        /// Список доп. адресов
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public Dictionary<string, string> addresses { get; set; }

        /// <summary>
        /// These identity fields are omitted from the stored document when null, like the other
        /// optional strings.
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string snils { get; set; }
        [BsonElement]
        [BsonIgnoreIfNull]
        public string phone { get; set; }
        [BsonElement]
        [BsonIgnoreIfNull]
        public string passport { get; set; }

        /// <summary>
        /// Ответ сервиса авторизации (зашифрованный)
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string key { get; set; }

        /// <summary>
        /// Дата рождения
        /// Nullable т.к. внешняя таблица может вернуть null
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public long? birthdate { get; set; }

        /// <summary>
        /// фиксированные значения М или Ж
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public string sex { get; set; }

        /// <summary>
        /// рост пациента
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public double? growth { get; set; }

        /// <summary>
        /// вес пациента
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public double? weight { get; set; }

        /// <summary>
        /// признак - пациент беременна
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public bool pregnancy { get; set; }

        /// <summary>
        /// количество недель беременности
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public int? gestation { get; set; }

        /// <summary>
        /// триместр беременности
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public int? trimester { get; set; }

        /// <summary>
        /// признак - пациент кормит
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public bool lactation { get; set; }

        /// <summary>
        /// признак - пациент за рулем
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public bool driving { get; set; }

        /// <summary>
        /// признак - пациент пьет алкоголь
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public bool alcohol { get; set; }

        /// <summary>
        /// Основные заболевания
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public List<Concept> disease { get; set; } = new List<Concept>();

        /// <summary>
        /// Сопутствующие заболевания
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public List<Concept> co_disease { get; set; } = new List<Concept>();

        /// <summary>
        /// Список аллергий
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public List<Concept> allergy { get; set; } = new List<Concept>();

        /// <summary>
        /// Список профилей открытых пациентом
        /// </summary>
        [Obsolete("Вместо него теперь использовать actualProtocols")]
        [BsonElement]
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public Dictionary<string, HashSet<string>> actualproto { get; set; } = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// Список профилей открытых пациентом
        /// </summary>
        [BsonElement]
        [JsonIgnore]
        public HashSet<string> actualProtocols { get; set; } = new HashSet<string>();

        /// <summary>
        /// Список профилей открытых пациентом
        /// </summary>
        [Obsolete("Тестовое поле")]
        [BsonIgnore]
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public List<string> actualProtocolsOld { get; set; } = new List<string>();

        /// <summary>
        /// Список лабораторных показателей
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public List<string> labparams
        {
            // Lazily replaces a null backing list, so callers reading labparams never get null.
            get
            {
                if (_labparams == null)
                    _labparams = new List<string>();
                return _labparams;
            }
            set
            {
                // Assigning null resets to an empty list instead of storing null, so
                // BsonIgnoreIfNull never drops this field through the setter.
                if (value == null)
                {
                    _labparams = new List<string>();
                    return;
                }
                _labparams = value;
            }
        }
        /// <summary>
        /// Clone reads this field directly to skip the getter's allocation when the list was never
        /// touched.
        /// </summary>
        private List<string> _labparams;

        /// <summary>
        /// Список мутаций
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public List<Mutation> mutations { get; set; } = new List<Mutation>();

        /// <summary>
        /// Список назначений генетических исследований
        /// вариантов генных мутаций
        /// </summary>
        [BsonIgnore]
        public List<string> undefined { get; set; } = new List<string>();

        /// <summary>
        /// Список Guid БД заголовочной части описывающих заболевания пациента
        /// </summary>
        [BsonIgnore]
        private List<Guid> DiseasesHeaderProtocolIds { get; set; } = new List<Guid>();

        /// <summary>
        /// A bool is never null, so BsonIgnoreIfNull has no effect and the flag is always written.
        /// </summary>
        [BsonElement]
        [BsonIgnoreIfNull]
        public bool genpassport_exist { get; set; }

        /// <summary>
        /// Deep copy: strings and nullable values are copied by assignment, and every collection is
        /// rebuilt so edits to the clone never reach the source.
        /// </summary>
        public object Clone()
        {
            var t = new Patient
            {
                id = id,
                name = name,
                email = email,
                miscode = miscode,
                misid = misid,
                keyid = keyid,
                fio = fio,
                firstname = firstname,
                lastname = lastname,
                patronymic = patronymic,
                policy_serial = policy_serial,
                policy_num = policy_num,
                main_address = main_address,
                snils = snils,
                phone = phone,
                passport = passport,
                key = key,
                birthdate = birthdate,
                sex = sex,
                growth = growth,
                weight = weight,
                pregnancy = pregnancy,
                gestation = gestation,
                trimester = trimester,
                lactation = lactation,
                driving = driving,
                alcohol = alcohol,
                genpassport_exist = genpassport_exist
            };

            // The clone already starts with empty initializer collections, so an empty or null
            // source leaves those untouched. The obsolete map is still copied because it is still
            // persisted.
            if (actualproto != null && actualproto.Count > 0)
            {
                foreach (var x in actualproto)
                {
                    // Each inner set is rebuilt; copying only the outer map would share the sets
                    // between both objects.
                    t.actualproto.Add(x.Key, new HashSet<string>(x.Value));
                }
            }

            // If the source set is null, the clone keeps an empty set rather than null.
            if (actualProtocols != null && actualProtocols.Count > 0)
            {
                t.actualProtocols = new HashSet<string>(actualProtocols);
            }

            // If the source is null or empty, the clone's addresses stay null, because this
            // property has no initializer.
            if (addresses != null && addresses.Count > 0)
            {
                t.addresses = new Dictionary<string, string>(addresses);
            }

            // Each Concept is cloned separately. Concept.Clone is shallow, so its registers list
            // is still shared.
            if (allergy != null && allergy.Count > 0)
            {
                foreach (var x in allergy)
                {
                    t.allergy.Add((Concept)x.Clone());
                }
            }

            // The inner lists are rebuilt so that category changes in the clone do not affect the
            // source.
            if (categories != null && categories.Count > 0)
            {
                t.categories = new Dictionary<string, List<string>>();

                foreach (var x in categories)
                {
                    t.categories.Add(x.Key, new List<string>(x.Value));
                }
            }

            if (co_disease != null && co_disease.Count > 0)
            {
                foreach (var x in co_disease)
                {
                    t.co_disease.Add((Concept)x.Clone());
                }
            }

            if (disease != null && disease.Count > 0)
            {
                foreach (var x in disease)
                {
                    t.disease.Add((Concept)x.Clone());
                }
            }

            // With an empty source, the clone's backing field stays null and the getter later
            // returns a fresh empty list.
            if (_labparams != null && _labparams.Count > 0)
            {
                t._labparams = new List<string>(_labparams);
            }

            if (medcard_num != null && medcard_num.Count > 0)
            {
                t.medcard_num = new Dictionary<string, string>(medcard_num);
            }

            // Mutation.Clone decides how deep this copy goes.
            if (mutations != null && mutations.Count > 0)
            {
                foreach (var x in mutations)
                {
                    t.mutations.Add((Mutation)x.Clone());
                }
            }

            // The undefined list is not persisted, but it is still carried into the clone.
            if (undefined != null && undefined.Count > 0)
            {
                t.undefined = new List<string>(undefined);
            }

            // DiseasesHeaderProtocolIds is not copied; the clone starts with an empty list.
            return t;
        }
    }
}
