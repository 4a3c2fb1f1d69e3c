/*
 * String-only helper data for Drug.helpers: a key, way and step plus two FrontUnit entries, each
 * holding small, full and id strings.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace VALLERO.Common.Drugs.Models
{
  public class FrontHelpers
  {
    public string key { get; set; }
    public string way { get; set; }
    public string step { get; set; }
    public FrontUnit dosage { get; set; }
    public FrontUnit pack { get; set; }
  }

  public class FrontUnit
  {
    public string small { get; set; }
    public string full { get; set; }
    public string id { get; set; }
  }
}
