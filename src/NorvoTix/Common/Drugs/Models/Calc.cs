using System;
using System.Collections.Generic;

namespace NorvoTix.Common.Drugs.Models
{
    /// <summary>
    /// Представление расчета дозировки препарата
    /// </summary>
    public class Calc : ICloneable
    {
        /// <summary>
        /// Базовая единица измерения дозы(ts_dose_basic_unit)
        /// </summary>
        public string dosageBaseUnit {get;set;}

        /// <summary>
        /// Дозы одного приема
        /// </summary>
        public List<double> dosage {get;set;}

        /// <summary>
        /// Базовая единица измерения (mg.)
        /// </summary>
        public string countBaseUnit {get;set;}

        /// <summary>
        /// С-ма исчисленичя единицы измерения (мг, г, табл, доз, ...)
        /// </summary>
        public string countUnit {get;set;}

        /// <summary>
        /// Кол-во измерения единиц препарата в 1-му контейнере (1 шпр - 10 мл / 5 мл / 3 мл)
        /// </summary>
        public double? count {get;set;}

        /// <summary>
        /// Единица дозирования (ts_dosage_unit) (мг, мг/кг, МЕ/кг ...)
        /// </summary>
        public string dosageUnit {get;set;}

        /// <summary>
        /// Кол-во дней приема препарата
        /// </summary>
        public double? dayCount {get;set;}

        /// <summary>
        /// Полная дозировка одного приема
        /// </summary>
        public List<double> fullDosage {get;set;}

        /// <summary>
        /// Дозировка одного приема на кг
        /// </summary>
        public List<double> weightDosage {get;set;}

        /// <summary>
        /// Дозировка одного дня
        /// </summary>
        public List<double> dayDosage {get;set;}

        /// <summary>
        /// Дозировка одного дня на кг
        /// </summary>
        public List<double> dayWeightDosage {get;set;}

        /// <summary>
        /// Кол-во длительности приема
        /// </summary>
        public double? durationCount {get;set;}
        
        /// <summary>
        /// Ден. ед. длительности (дн, нед, мес)
        /// </summary>
        public string durationUnit {get;set;}

        /// <summary>
        /// Полная скорость(мг/час)
        /// </summary>
        public List<double> fullSpeed {get;set;}

        /// <summary>
        /// Скорость внутривенного введения раствора для инфузий raw doze to ml/h
        /// </summary>
        public double? liquidSpeed {get;set;}

        /// <summary>
        /// Скорость внутривенного введения лиофилизированного препарата raw doze to ml/h
        /// </summary>
        public double? tintSpeed {get;set;}

        /// <summary>
        /// Скорость введения препарата(мг/час) на кг
        /// </summary>
        public List<double> weightSpeed {get;set;}

        /// <summary>
        /// Deep copy: scalar values are assigned directly, and each list is rebuilt.
        /// </summary>
        public object Clone()
        {
            var t = new Calc
            {
                count = count,
                countBaseUnit = countBaseUnit,
                countUnit = countUnit,
                dayCount = dayCount,
                dosageBaseUnit = dosageBaseUnit,
                dosageUnit = dosageUnit,
                durationCount = durationCount,
                durationUnit = durationUnit,
                liquidSpeed = liquidSpeed,
                tintSpeed = tintSpeed
            };

            // A null or empty source list leaves the clone's property null. An empty list
            // therefore does not survive cloning; it becomes null.
            if (dayDosage != null && dayDosage.Count > 0)
            {
                t.dayDosage = new List<double>(dayDosage);
            }

            if (dayWeightDosage != null && dayWeightDosage.Count > 0)
            {
                t.dayWeightDosage = new List<double>(dayWeightDosage);
            }

            if (dosage != null && dosage.Count > 0)
            {
                t.dosage = new List<double>(dosage);
            }

            if (fullDosage != null && fullDosage.Count > 0)
            {
                t.fullDosage = new List<double>(fullDosage);
            }

            if (fullSpeed != null && fullSpeed.Count > 0)
            {
                t.fullSpeed = new List<double>(fullSpeed);
            }

            if (weightDosage != null && weightDosage.Count > 0)
            {
                t.weightDosage = new List<double>(weightDosage);
            }

            if (weightSpeed != null && weightSpeed.Count > 0)
            {
                t.weightSpeed = new List<double>(weightSpeed);
            }

            return t;
        }
    }
}
