// Stand-in for the UMKB core's client library (UMKBCoreAPI) and the knowledge-base core behind it.
// The real client asks a remote core; this one reads a knowledge base from the local JSON file
// that the uri names (a path or a file: URI, e.g. stubs/umkb.json) when it is built, and computes
// every answer from that data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UMKBCoreAPI.Api.Keys;
using UMKBCoreAPI.Interfaces;
using UMKBCoreAPI.Models.Api.Requests.Anj;
using UMKBCoreAPI.Models.Api.Requests.Umkb;
using UMKBCoreAPI.Models.Api.Responses;
using UMKBCoreAPI.Models.Api.Responses.Anj;
using UMKBCoreAPI.Models.Api.Responses.Shared;
using UMKBCoreAPI.Models.Api.Responses.Umkb;

namespace UMKBCoreAPI.Interfaces
{
    public interface IUmkbApiInterface
    {
        Api.Umkb Umkb { get; }
        Api.UmkbAsync UmkbAsync { get; }
        Api.AnjAsync AnjAsync { get; }
    }
}

namespace UMKBCoreAPI.Api.Keys
{
    public class MainKeys
    {
        public UmkbKeys Umkb { get; set; } = new UmkbKeys();
        public AnjKeys Anj { get; set; } = new AnjKeys();
    }

    public class UmkbKeys
    {
        public string GetSemantic { get; set; }
        public string GetName { get; set; }
        public string GetValue { get; set; }
    }

    public class AnjKeys
    {
        public string SearchConceptList { get; set; }
    }
}

namespace UMKBCoreAPI.Api
{
    public class UmkbApiWeb : IUmkbApiInterface
    {
        public UmkbApiWeb(MainKeys keys, string uri) : this(uri) { }

        public UmkbApiWeb(string uri)
        {
            var path = Uri.TryCreate(uri, UriKind.Absolute, out var u) && u.IsFile ? u.LocalPath : uri;
            var kb = JsonSerializer.Deserialize<KnowledgeBase>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            Umkb = new Umkb(kb);
            UmkbAsync = new UmkbAsync(Umkb);
            AnjAsync = new AnjAsync(kb);
        }

        public Umkb Umkb { get; }
        public UmkbAsync UmkbAsync { get; }
        public AnjAsync AnjAsync { get; }
    }

    /// <summary>
    /// The knowledge base file: nodes by big id (library = id / 10000000, MasterId = id % 10000000)
    /// and edges [A, B, level].
    /// </summary>
    public class KnowledgeBase
    {
        public class Node
        {
            public uint id { get; set; }
            public Dictionary<string, string> name { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, string> @short { get; set; }
            public List<ValueRow> values { get; set; }
            public Dictionary<string, string> text { get; set; }
        }

        public List<Node> nodes { get; set; }
        public List<uint[]> edges { get; set; }

        private Dictionary<uint, Node> _byId;
        internal Node Find(uint id)
        {
            _byId ??= nodes.ToDictionary(x => x.id);
            return _byId.TryGetValue(id, out var node) ? node : null;
        }

        internal static ushort Lib(uint id) => (ushort)(id / 10000000);

        /// <summary>The text in the locale, else in ru; null locale means ru.</summary>
        internal static string Localized(Dictionary<string, string> texts, string locale)
        {
            if (texts == null)
                return null;
            return texts.TryGetValue(locale ?? "ru", out var text) || texts.TryGetValue("ru", out text) ? text : null;
        }
    }

    public class Umkb
    {
        private readonly KnowledgeBase _kb;
        internal Umkb(KnowledgeBase kb) { _kb = kb; }

        public ResponseGetSemanticBigId GetSemanticBigId(RequestGetSemanticBigId request)
        {
            var response = new ResponseGetSemanticBigId();
            foreach (var start in request.LibId.Select(uint.Parse))
            {
                response.Graph.Add(new GraphItem { Type = 1, Deep = 0, Id = start });
                var seen = new HashSet<uint> { start };
                var front = new List<uint> { start };
                for (int deep = 1; deep <= request.Deep && front.Count > 0; deep++)
                {
                    var next = new List<uint>();
                    foreach (var a in front)
                    {
                        foreach (var edge in _kb.edges.Where(e => request.Level.Contains((ushort)e[2])))
                        {
                            uint b = edge[0] == a ? edge[1] : request.Route == 1 && edge[1] == a ? edge[0] : 0;
                            if (b != 0 && request.Lib.Contains(KnowledgeBase.Lib(b)) && seen.Add(b))
                            {
                                response.Graph.Add(new GraphItem { Type = 0, Deep = deep, IdA = a, IdB = b });
                                next.Add(b);
                            }
                        }
                    }
                    front = next;
                }
            }
            foreach (var id in response.Graph.SelectMany(x => new[] { x.Id, x.IdA, x.IdB }).Distinct())
            {
                var name = KnowledgeBase.Localized(_kb.Find(id)?.name, request.Locale);
                if (name != null)
                    response.Names[id] = name;
            }
            return response;
        }

        public Response<Dictionary<uint, List<NameField>>> GetNameDetailsDB(RequestKeyLibIds request)
        {
            var result = new Dictionary<uint, List<NameField>>();
            foreach (var id in request.BigIds.Distinct())
            {
                var node = _kb.Find(id);
                if (node == null)
                    continue;
                result[id] = new[] { ("name", node.name), ("short", node.@short) }
                    .Select(f => (f.Item1, Text: KnowledgeBase.Localized(f.Item2, request.Locale)))
                    .Where(f => f.Text != null)
                    .Select(f => new NameField { Lib = KnowledgeBase.Lib(id), MasterId = id % 10000000, Field = f.Item1, Text = f.Text })
                    .ToList();
            }
            return new Response<Dictionary<uint, List<NameField>>> { Result = result };
        }

        public Response<List<List<ValueRow>>> GetValue(RequestKeyLibIds request)
        {
            var result = request.BigIds.Distinct().Select(_kb.Find).Where(x => x?.values != null && x.values.Count > 0)
                .Select(x => x.values.Select(v => new ValueRow { Lib = KnowledgeBase.Lib(x.id), MasterId = x.id % 10000000, Field = v.Field, Id1 = v.Id1, Value1 = v.Value1 }).ToList())
                .ToList();
            return new Response<List<List<ValueRow>>> { Result = result };
        }

        public Response<Dictionary<ushort, List<VarcharField>>> GetVarcharWhere(RequestGetVarcharWhere request)
        {
            var result = new Dictionary<ushort, List<VarcharField>>();
            foreach (var (lib, where) in request.Request)
            {
                var fields = where.TryGetValue("field", out var f) ? f : new HashSet<string>();
                result[lib] = _kb.nodes.Where(x => KnowledgeBase.Lib(x.id) == lib && x.text != null)
                    .SelectMany(x => x.text.Where(t => fields.Contains(t.Key)).Select(t => new VarcharField { Field = t.Key, MasterId = x.id % 10000000, Value = t.Value }))
                    .ToList();
            }
            return new Response<Dictionary<ushort, List<VarcharField>>> { Result = result };
        }
    }

    public class UmkbAsync
    {
        private readonly Umkb _umkb;
        internal UmkbAsync(Umkb umkb) { _umkb = umkb; }

        public Task<ResponseGetSemanticBigId> GetSemanticBigId(RequestGetSemanticBigId request) => Task.FromResult(_umkb.GetSemanticBigId(request));
    }

    public class AnjAsync
    {
        private readonly KnowledgeBase _kb;
        internal AnjAsync(KnowledgeBase kb) { _kb = kb; }

        /// <summary>Per text, the nodes in Libs whose name or short name in any locale matches it, ignoring case.</summary>
        public Task<ResponseSearchConceptList> SearchConceptList(RequestSearchConceptList request)
        {
            var result = request.Texts.Select(text => _kb.nodes
                    .Where(x => request.Libs.Contains(KnowledgeBase.Lib(x.id)))
                    .Where(x => x.name.Values.Concat(x.@short?.Values ?? Enumerable.Empty<string>()).Any(n => string.Equals(n, text, StringComparison.OrdinalIgnoreCase)))
                    .Select(x => new Concept { Id = x.id % 10000000, Name = KnowledgeBase.Localized(x.name, request.Locale) })
                    .ToList())
                .ToList();
            return Task.FromResult(new ResponseSearchConceptList { Result = result });
        }
    }
}
