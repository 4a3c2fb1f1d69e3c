/*
 * Plain mutable property bag of numeric values with their unit strings, carried by Drug.calc.
 * Nullable doubles let a missing value stay distinct from zero, and none of the list properties
 * has an initializer, so each is null until assigned.
 */
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace VALLERO.Common.Drugs.Models
{
  public class Calc
  {
    public string dosageBaseUnit { get; set; }
    public List<double> dosage { get; set; }
    public string countBaseUnit { get; set; }
    public double? count { get; set; }
    public string dosageUnit { get; set; }
    public double? dayCount { get; set; }
    public List<double> fullDosage { get; set; }
    public List<double> weightDosage { get; set; }
    public List<double> dayDosage { get; set; }
    public List<double> dayWeightDosage { get; set; }
    public double? durationCount { get; set; }
    public string durationUnit { get; set; }
    public List<Double> fullSpeed { get; set; }
    public double? liquidSpeed { get; set; }
    public double? tintSpeed { get; set; }
    public List<Double> weightSpeed { get; set; }
  }
}
