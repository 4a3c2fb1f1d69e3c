/*
 * Small shared value types: Dosage, used by FDosage's list and by Pack, carries a type, an id and
 * two optional value/id pairs; Interval pairs a type with a number x and a timesx string.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;

namespace VALLERO.Common.General.Models
{
  public class Dosage
  {
    public string type { get; set; }
    public double? value_1 { get; set; }
    public double? value_2 { get; set; }
    public string id_1 { get; set; }
    public string id_2 { get; set; }
    public string id { get; set; }
  }

  public class Interval
  {
    public string type { get; set; }
    public double x { get; set; }
    public string timesx { get; set; }
  }
}
