// Stand-in for the requests, responses and alert of the UMKB core's client library (UMKBCoreAPI),
// holding only the members that the project's code uses.
using System.Collections.Generic;
using UMKBCoreAPI.Models.Api.Responses;
using UMKBCoreAPI.Models.Api.Responses.Shared;

namespace UMKBCoreAPI.Models.Enums
{
    public enum ResponseTypeID { asObject }
}

namespace UMKBCoreAPI.Models.Api.Requests.Umkb
{
    public class RequestGetSemanticBigId
    {
        public List<string> LibId { get; set; }
        public List<ushort> Lib { get; set; }
        public List<ushort> Level { get; set; }
        public int Deep { get; set; }
        public string Locale { get; set; }
        public bool IsForcedDefaultLocale { get; set; }
        /// <summary>0: from A to B only; 1: either way.</summary>
        public int Route { get; set; }
        public HashSet<ushort> SelectLevelB { get; set; }
    }

    public class RequestKeyLibIds
    {
        public List<uint> BigIds { get; set; }
        public string Locale { get; set; }
        public bool IsForcedDefaultLocale { get; set; }
        public Enums.ResponseTypeID ResponseTypeID { get; set; }
    }

    public class RequestGetVarcharWhere
    {
        /// <summary>Per library, the text fields asked for under the key "field".</summary>
        public Dictionary<ushort, Dictionary<string, HashSet<string>>> Request { get; set; }
    }
}

namespace UMKBCoreAPI.Models.Api.Requests.Anj
{
    public class RequestSearchConceptList
    {
        public string Key { get; set; }
        public int Chain { get; set; }
        public int Deep { get; set; }
        public int Greedy { get; set; }
        public int Secondary { get; set; }
        public List<string> Texts { get; set; }
        public List<ushort> Libs { get; set; }
        public string Locale { get; set; }
    }
}

namespace UMKBCoreAPI.Models.Api.Responses
{
    public class Alert
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public string Level { get; set; }
        public string Title { get; set; }
        public bool Sticky { get; set; }
        public string ActionCode { get; set; }
    }

    public class Response<T>
    {
        public Alert Alert { get; set; } = new Alert { Code = "200", Level = "success" };
        public T Result { get; set; }
    }
}

namespace UMKBCoreAPI.Models.Api.Responses.Shared
{
    /// <summary>Type 1: a start node (Id); type 0: node IdB reached from IdA in Deep steps.</summary>
    public class GraphItem
    {
        public int Type { get; set; }
        public int Deep { get; set; }
        public uint Id { get; set; }
        public uint IdA { get; set; }
        public uint IdB { get; set; }
    }

    public class NameField
    {
        public ushort Lib { get; set; }
        public uint MasterId { get; set; }
        public string Field { get; set; }
        public string Text { get; set; }
    }

    public class ValueRow
    {
        public ushort Lib { get; set; }
        public uint MasterId { get; set; }
        public string Field { get; set; }
        public uint Id1 { get; set; }
        public double? Value1 { get; set; }
    }

    public class VarcharField
    {
        public string Field { get; set; }
        public uint MasterId { get; set; }
        public string Value { get; set; }
    }

    public class Concept
    {
        public uint Id { get; set; }
        public string Name { get; set; }
    }
}

namespace UMKBCoreAPI.Models.Api.Responses.Umkb
{
    public class ResponseGetSemanticBigId
    {
        public Alert Alert { get; set; } = new Alert { Code = "200", Level = "success" };
        public List<GraphItem> Graph { get; set; } = new List<GraphItem>();
        public Dictionary<uint, string> Names { get; set; } = new Dictionary<uint, string>();
    }
}

namespace UMKBCoreAPI.Models.Api.Responses.Anj
{
    public class ResponseSearchConceptList : Response<List<List<Concept>>> { }
}
