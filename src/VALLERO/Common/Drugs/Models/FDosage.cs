/*
 * Describes a drug's form and method together with a Pack and a list of Dosage entries from the
 * general models. The dosage list starts empty, while value and pack stay null until set.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using System.Collections.Generic;
using VALLERO.Common.General.Models;

namespace VALLERO.Common.Drugs.Models
{
  public class FDosage
  {
    public string form { get; set; }
    public string method { get; set; }
    public Pack pack { get; set; }
    public List<Dosage> dosage { get; set; } = new List<Dosage>();
    public List<double> value { get; set; }
  }
  public class Pack
  {
    public string id { get; set; }
    public Dosage dosage { get; set; }
  }
  
}
