/*
 * Identified, searchable named entry used for the patient's disease, co_disease and allergy lists.
 * Unlike Drug.group, group here is a non-nullable int defaulting to 0.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;

namespace VALLERO.Common.General.Models
{
  public class Concept
  {
    public string key { get; set; }
    public string id { get; set; }
    public string fpid { get; set; }
    public string type { get; set; }
    public uint level { get; set; }
    public string name { get; set; }
    public string namesearch { get; set; }
    public bool main { get; set; }
    public int group { get; set; } = 0;
  }
}
