/*
 * Patient record stored in MongoDB and exchanged as JSON, holding identity, body measurements,
 * condition flags, Concept lists and lab parameters. keyid and actualproto are stored but never
 * serialized to JSON, and mutations carries no Bson attribute and no initializer.
 */
using VALLERO.Common.Drugs.Models;
using VALLERO.Common.General.Models;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace VALLERO.Common.Patient.Models
{
  public class Patient
  {
    /// <summary>
    /// Backing field for labparams; it may be null internally, but the property never returns null.
    /// </summary>
    private List<string> _labparams;

    [BsonId]
    public string id { get; set; }
    [BsonElement]
    public string name { get; set; }
    [BsonElement]
    public string email { get; set; }
    [BsonElement]
    public string miscode { get; set; }
    [BsonElement]
    public string misid { get; set; }
    [BsonElement, JsonIgnore] 
    public string keyid { get; set; }
    [BsonElement]
    public string fio { get; set; }
    [BsonElement]
    public string snils { get; set; }
    [BsonElement]
    public string key { get; set; }
    [BsonElement]
    public long? birthdate { get; set; }
    [BsonElement]
    public string sex { get; set; }
    [BsonElement]
    public double? growth { get; set; }
    [BsonElement]
    public double? weight { get; set; }
    [BsonElement]
    public int? gestation { get; set; }
    [BsonElement]
    public int? trimester { get; set; }
    [BsonElement]
    public List<Concept> disease { get; set; } = new List<Concept>();
    [BsonElement]
    public List<Concept> co_disease { get; set; } = new List<Concept>();
    [BsonElement]
    public bool pregnancy { get; set; } = false;
    [BsonElement]
    public bool lactation { get; set; } = false;
    [BsonElement]
    public bool driving { get; set; } = false;
    [BsonElement]
    public bool alcohol { get; set; } = false;
    [BsonElement]
    public List<Concept> allergy { get; set; } = new List<Concept>();
    [BsonElement]
    public List<string> labparams { 
      get 
      {
        if (_labparams == null)
        {
          _labparams = new List<string>();
        }
        return _labparams;
      }
      set 
      {
        if (value == null)
        {
          _labparams = new List<string>();
        }
        else
        {
          _labparams = value;
        }
      } 
    }
    /// <summary>
    /// Null unless assigned, unlike the other lists here.
    /// </summary>
    public List<Mutation> mutations { get; set; }
    [BsonElement, JsonIgnore]
    public Dictionary<string, HashSet<string>> actualproto { get; set; } = new Dictionary<string, HashSet<string>>();
  }
}
