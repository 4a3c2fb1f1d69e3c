/*
 * Timing data for Drug.schedule; every member is nullable, so an unset start, finish, interval
 * list or once flag stays null rather than taking a default.
 */
using VALLERO.Common.General.Models;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace VALLERO.Common.Drugs.Models
{
  public class Schedule
  {
    public long? dateStart { get; set; }
    public long? dateFinish { get; set; }
    public string finishAlternate { get; set; }
    public List<Interval> interval { get; set; }
    public bool? once { get; set; }
  }
    
}
