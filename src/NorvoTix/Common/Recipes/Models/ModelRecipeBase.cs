using NorvoTix.Common.Drugs.Models;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using UMKBCoreAPI.Models.Api.Responses;

namespace NorvoTix.Common.Recipes.Models
{
    /// <summary>
    /// Рецепт
    /// </summary>
    [BsonIgnoreExtraElements]
    public class ModelRecipeBase
    {
        /// <summary>
        /// Уполномоченный врач (необходимо для пилотных отечественных рецептов).
        /// Например, если выписывает средний медперсонал, то добавляется информация о враче.
        /// </summary>
        [BsonElement] public string IdUser { get; set; }

        /// <summary>
        /// ID ключа по которому создавался рецепт
        /// </summary>
        [BsonElement] public string IdKey { get; set; }

        #region обязательные поля

        /// <summary>
        /// ID
        /// </summary>
        [BsonId] public string id { get; set; }

        /// <summary>
        /// Номер рецепта
        /// </summary>
        [BsonElement] public string number { get; set; }

        /// <summary>
        /// Серия рецепта
        /// </summary>
        [BsonIgnoreIfNull] public string series { get; set; }

        /// <summary>
        /// Уникальный код лекарства
        /// </summary>
        [BsonElement] public Dictionary<string, Dictionary<string, Dictionary<string, HashSet<string>>>> LS { get; set; }

        /// <summary>
        /// ID персоны (физическое лицо, которое получает назначения от провайдера в процессе приёма)
        /// </summary>
        [BsonElement] public string IdPatient { get; set; }

        /// <summary>
        /// Указывается дата рождения Пациента (на текущую дату выдачи Рецепта) в формате UnixTime
        /// </summary>
        [BsonIgnoreIfNull] public long? PBirthday { get; set; }

        /// <summary>
        /// Укажите пол Пациента
        /// </summary>
        [BsonIgnoreIfNull] public string PSex { get; set; }

        /// <summary>
        /// Признак совершеннолетия
        /// </summary>
        [BsonIgnoreIfNull] public bool? PAdult { get; set; }

        /// <summary>
        /// Укажите тип документа удостоверяющего личность Пациента (Паспорт, Свидетельство о рождении или др.)
        /// </summary>
        [BsonIgnoreIfNull] public string PDid { get; set; }

        /// <summary>
        /// Укажите код типа документа удостоверяющего личность Пациента (Паспорт, Свидетельство о рождении или др.)
        /// </summary>
        [BsonIgnoreIfNull] public string PDCode { get; set; }

        /// <summary>
        /// Укажите индикатор наличия хронического заболевания (в рамках системы "7 Нозологий") у Пациента
        /// </summary>
        [BsonIgnoreIfNull] public bool? PСhronic { get; set; }

        /// <summary>
        /// Укажите ФИО Пациента
        /// </summary>
        [BsonIgnoreIfNull] public string PName { get; set; }

        /// <summary>
        /// Укажите имя Пациента
        /// </summary>
        [BsonIgnoreIfNull] public string PFirstName { get; set; }

        /// <summary>
        /// Укажите фамилию Пациента
        /// </summary>
        [BsonIgnoreIfNull] public string PLastName { get; set; }

        /// <summary>
        /// Укажите отчество Пациента
        /// </summary>
        [BsonIgnoreIfNull] public string PPatronymic { get; set; }

        /// <summary>
        /// СНИЛС
        /// </summary>
        [BsonIgnoreIfNull] public string PSnils { get; set; }

        /// <summary>
        /// Код ОМС
        /// </summary>
        [BsonIgnoreIfNull] public string PPolicySN { get; set; }

        /// <summary>
        /// Номер ОМС
        /// </summary>
        [BsonIgnoreIfNull] public string PPolicyNum { get; set; }

        /// <summary>
        /// Название страховой организации
        /// </summary>
        [BsonIgnoreIfNull] public string PMedCardOrg { get; set; }

        /// <summary>
        /// Номер страховой организации
        /// </summary>
        [BsonIgnoreIfNull] public string PMedCardNum { get; set; }

        /// <summary>
        /// Укажите адрес проживания Пациента
        /// </summary>
        [BsonIgnoreIfNull] public string PAddress { get; set; }

        /// <summary>
        /// Уровень льготной категории пациента
        /// </summary>
        [BsonIgnoreIfNull] public string PCatLevel { get; set; }

        /// <summary>
        /// Код льготной категории  пациента
        /// </summary>
        [BsonIgnoreIfNull] public string PCatCode { get; set; }

        /// <summary>
        /// Пометка льгот пациента
        /// </summary>
        [BsonIgnoreIfNull] public string PDiscount { get; set; }

        /// <summary>
        /// ID лечащего врача
        /// </summary>
        [BsonElement] public string IdDoc { get; set; }

        /// <summary>
        /// Укажите ФИО Провайдера
        /// </summary>
        [BsonIgnoreIfNull] public string DName { get; set; }

        /// <summary>
        /// Укажите имя Провайдера
        /// </summary>
        [BsonIgnoreIfNull] public string DFirstName { get; set; }

        /// <summary>
        /// Укажите фамилию  Провайдера
        /// </summary>
        [BsonIgnoreIfNull] public string DLastName { get; set; }

        /// <summary>
        /// Укажите отчество  Провайдера
        /// </summary>
        [BsonIgnoreIfNull] public string DPatronymic { get; set; }

        /// <summary>
        /// Укажите ID учреждения в котором выдается рецепт
        /// </summary>
        [BsonElement] public string IdClinic { get; set; }

        /// <summary>
        /// Укажите код учреждения в котором выдается рецепт
        /// </summary>
        [BsonIgnoreIfNull] public string CCode { get; set; }

        /// <summary>
        /// Код ОКАТО (Общероссийский классификатор объектов административно-территориального деления)
        /// </summary>
        [BsonIgnoreIfNull] public string COkato { get; set; }

        /// <summary>
        /// Укажите ID подразделения выдачи рецепта
        /// </summary>
        [BsonIgnoreIfNull] public string IdDep { get; set; }

        /// <summary>
        /// Укажите код  подразделения выдачи рецепта
        /// </summary>
        [BsonIgnoreIfNull] public string CDName { get; set; }

        /// <summary>
        /// Укажите краткое наименование учреждения в котором выдается рецепт
        /// </summary>
        [BsonIgnoreIfNull] public string CName { get; set; }

        /// <summary>
        /// Укажите фактический адрес учреждения в котором выдается рецепт
        /// </summary>
        [BsonIgnoreIfNull] public string CAdress { get; set; }

        /// <summary>
        /// Укажите номер телефона учреждения в котором выдается рецепт
        /// </summary>
        [BsonIgnoreIfNull] public string CPhoneNumber { get; set; }

        /// <summary>
        /// Номер ОГРН учреждения в котором выдается  рецепт
        /// </summary>
        [BsonIgnoreIfNull] public string COgrn { get; set; }

        /// <summary>
        /// Omitted from the stored document when null, like the other optional recipe fields around
        /// it.
        /// </summary>
        [BsonIgnoreIfNull] public string PHGovName { get; set; }

        /// <summary>
        /// Наименование должности Провайдера (для формирующего рецепт медицинского работника
        /// </summary>
        [BsonIgnoreIfNull] public string PHDispName { get; set; }

        /// <summary>
        /// Имя Провайдера(для формирующего рецепт медицинского работника)
        /// </summary>
        [BsonIgnoreIfNull] public string PHDispFirstName { get; set; }

        /// <summary>
        /// Фамилия Провайдера (для формирующего рецепт медицинского работника)
        /// </summary>
        [BsonIgnoreIfNull] public string PHDispLastName { get; set; }

        /// <summary>
        /// Отчество Провайдера (для формирующего рецепт медицинского работника)
        /// </summary>
        [BsonIgnoreIfNull] public string PHDispPatr { get; set; }

        /// <summary>
        /// Дата предоставления услуги по выписке рецепта. Реальная дата события.
        /// В поле указывается дата посещения Пациентом учреждения (произведена выписка рецепта). (UnixTime)
        /// </summary>
        [BsonIgnoreIfNull] public long? PHDate { get; set; }

        /// <summary>
        /// Данные о предоставленных Пациенту
        /// </summary>
        [BsonIgnoreIfNull] public List<Drug> PHFP { get; set; }

        /// <summary>
        /// ID Формы рецепта
        /// </summary>
        [BsonElement] public string IdForm { get; set; }

        /// <summary>
        /// Статус рецепта
        /// </summary>
        [BsonElement] public string IdStatus { get; set; }

        /// <summary>
        /// Отметка о необходимости приема (продажи) в более короткий срок
        /// </summary>
        [BsonIgnoreIfNull] public bool? Cito { get; set; }

        /// <summary>
        /// Отметка о необходимости приема (продажи) немедленно
        /// </summary>
        [BsonIgnoreIfNull] public bool? Statim { get; set; }

        /// <summary>
        /// Отметка о приеме (продаже) по особым спискам или порядкам
        /// </summary>
        [BsonIgnoreIfNull] public bool? Special { get; set; }

        /// <summary>
        /// Иные важные для оказания медицинской помощи условия приема (продажи) лекарственных препаратов
        /// </summary>
        [BsonIgnoreIfNull] public string SpecText { get; set; }

        /// <summary>
        /// ДатаokончанияЛечения (UnixTime)
        /// </summary>
        [BsonElement] public TableValueItem DateEndItem { get; set; }

        /// <summary>
        /// Дата аннулирования рецепта OHS.Repeal[x].date in UnixTime
        /// </summary>
        [BsonElement, BsonIgnoreIfDefault] public long RepealDate { get; set; }

        /// <summary>
        /// Идентификатор причины аннулирования рецепта из Справочника "Причина аннулирования рецепта"
        /// OHS.Repeal[x].name
        /// </summary>
        [BsonElement, BsonIgnoreIfNull, BsonIgnoreIfDefault] public string RepealDoc { get; set; }

        /// <summary>
        /// Информационные сообщения
        /// </summary>
        [BsonElement] public Dictionary<string, List<string>> DText { get; set; }

        /// <summary>
        /// Тип формы (омс, платный, коммерческий)
        /// </summary>
        [BsonElement] public string FormType { get; set; }

        /// <summary>
        /// Лекарства
        /// </summary>
        [BsonElement] public List<ModelDrugRecipe> Drugs { get; set; }

        /// <summary>
        /// Жидкие лекарственные формы
        /// </summary>
        [BsonElement, BsonIgnoreIfNull, BsonIgnoreIfDefault] public List<ModelDrugRecipe> Liquids { get; set; }

        /// <summary>
        /// Врачи включенные в состав консилиума
        /// </summary>
        [BsonElement, BsonIgnoreIfNull, BsonIgnoreIfDefault] public List<Doctor> Doctors { get; set; }

        /// <summary>
        /// Основание проведения консилиума
        /// </summary>
        [BsonElement, BsonIgnoreIfNull, BsonIgnoreIfDefault] public string ReasonСouncil { get; set; }

        /// <summary>
        /// Решение консилиума
        /// </summary>
        [BsonElement, BsonIgnoreIfNull, BsonIgnoreIfDefault] public string SolutionСouncil { get; set; }

        #endregion

        #region сервисные поля

        /// <summary>
        /// Для проверки на логике
        /// </summary>
        [BsonIgnore] public Alert Alert { get; set; } = new Alert { Code = "200", Level = "success", Sticky = false };

        /// <summary>
        /// Дата создания на сервере (для сортировки)
        /// </summary>
        [BsonElement] public long DateСreationServer { get; set; } = SMDateTime.Converter.GetNowUnixTime();

        /// <summary>
        /// Дата создания на стороне МИС (обязательное поле при офлайн использовании)
        /// </summary>
        [BsonElement] public long DateСreation { get; set; } = SMDateTime.Converter.GetNowUnixTime();

        /// <summary>
        /// Дата изменения на стороне МИС (обязательное поле при офлайн использовании)
        /// </summary>
        [BsonElement] public long DateСhange { get; set; } = SMDateTime.Converter.GetNowUnixTime();

        /// <summary>
        /// Дата начала действия рецепта (UnixTime)
        /// </summary>
        [BsonElement] public long DateStart { get; set; } = SMDateTime.Converter.GetNowUnixTime();

        /// <summary>
        /// Срок действия рецепта в UnixTime. Общий срок действия рецепта - ограничен 364 днем.
        /// По истечении указанного срока рецепт считается недействительным.
        /// </summary>
        [BsonElement] public long DateEnd { get; set; } = SMDateTime.Converter.DateTimeToUnixTime(DateTime.Now.AddDays(364));
        #endregion
    }

    /// <summary>
    /// Список врачей, одобривших консилиум (3316)
    /// </summary>
    public class Doctor
    {
        /// <summary>
        /// Должность врача, одобрившего консилиум
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// Имя врача, одобрившего консилиум
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Фамилия врача, одобрившего консилиум
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Отчество врача, одобрившего консилиум
        /// </summary>
        public string Patronymic { get; set; }

        /// <summary>
        /// Специализация врача, одобрившего консилиум
        /// </summary>
        public string Specialization { get; set; }

        /// <summary>
        /// Квалификационная категория врача, одобрившего консилиум
        /// </summary>
        public string Qualification { get; set; }

        /// <summary>
        /// Особое мнение врача, одобрившего консилиум
        /// </summary>
        public string Opinions { get; set; }
    }

    /// <summary>
    /// One drug entry of a recipe, used in both the Drugs and Liquids lists. It pairs a Drug with
    /// its own status and change time, which are separate from the recipe-level IdStatus and
    /// DateСhange.
    /// </summary>
    public class ModelDrugRecipe
    {
        /// <summary>
        /// Set to the current Unix time when the entry is created. The value stays at creation time
        /// until a caller assigns a new one, so each change to the entry must update it explicitly.
        /// </summary>
        public long DateСhange { get; set; } = SMDateTime.Converter.GetNowUnixTime();

        /// <summary>
        /// This is the only constructor, so every entry needs a Drug argument. The argument is not
        /// checked, so a null drug is accepted as-is.
        /// </summary>
        public ModelDrugRecipe(Drug drug)
        {
            // Stores the reference that was passed in, not a copy. Later changes to that Drug
            // object are visible through this entry.
            Drug = drug;
        }

        /// <summary>
        /// The setter allows the drug to be replaced after construction. Doing so does not touch
        /// DateСhange.
        /// </summary>
        public Drug Drug { get; set; }
        /// <summary>
        /// Unlike the string IdStatus on the recipe, this is an int. It defaults to 0 unless a
        /// caller sets it.
        /// </summary>
        public int IdStatus { get; set; }
    }
}
