/*
 * Persisted and serialized record of one drug entry, grouping its form and pack (FDosage), numeric
 * values (Calc), schedule, front-end helpers and repeal details. Attributes split the members by
 * where they go: BsonIgnore keeps edit and lastrecipe out of MongoDB, JsonIgnore keeps phantom out
 * of JSON, and the Screen members carry both, so they live only in memory.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using VALLERO.Common.General.Models;
using System.Collections.Generic;

namespace VALLERO.Common.Drugs.Models
{
  public class Drug
  {
    public string key { get; set; }
    public string id { get; set; }
    public string fpid { get; set; }
    public string mnnid { get; set; }
    public string mnnname { get; set; }
    public string type { get; set; }
    public uint level { get; set; }
    public string name { get; set; }
    public string namesearch { get; set; }
    public string recipenameid { get; set; }
    public string text { get; set; }
    public FDosage dosage { get; set; }
    public Calc calc { get; set; }
    public Schedule schedule { get; set; }
    public string duration { get; set; }
    public string duration_id { get; set; }
    public string freq { get; set; }
    public string freq_id { get; set; }
    public bool solute { get; set; }
    public string specials { get; set; }
    /// <summary>
    /// Nullable despite the 0 default, so a stored or posted null overrides it and readers must
    /// handle null.
    /// </summary>
    public int? group { get; set; } = 0;
    public bool? liquid { get; set; }
    public string proto { get; set; }
    public string proto_date { get; set; }
    public string proto_key { get; set; }

    public string pdate { get; set; }
    public string pproto { get; set; }
    public string pkey { get; set; }

    public bool repeal { get; set; }
    public string repealdoc { get; set; }
    public string repealdate { get; set; }
    public string repealproto { get; set; }

    [BsonIgnore]
    public string lastrecipe { get
      {
        if (recipes == null || recipes.Count == 0) {
          return null;
        }
        else return recipes[recipes.Count - 1];
      }
    }
    /// <summary>
    /// Starts empty, but a deserializer can still assign null, which lastrecipe tolerates.
    /// </summary>
    public List<string> recipes { get; set; } = new List<string>();

    public FrontHelpers helpers { get; set; }
    [BsonIgnore]
    public bool edit { get; set; } = false;

    #region Screen

    [BsonIgnore]
    [JsonIgnore]
    public string doctor_code { get; set; }
    [BsonIgnore]
    [JsonIgnore]
    public string clinic_code { get; set; }
    [BsonIgnore]
    [JsonIgnore]
    public string dep_code { get; set; }
    [BsonIgnore]
    [JsonIgnore]
    public long date { get; set; }
    [JsonIgnore]
    public bool phantom { get; set; } = false;

    #endregion

  }
}
