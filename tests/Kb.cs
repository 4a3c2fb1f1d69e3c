using System;
using NorvoTix;
using UMKBCoreAPI.Api.Keys;
using Xunit;

// The library keeps its reference data in process-wide caches, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The stand-in's knowledge base (stubs/umkb.json, copied beside the tests) and keys for it.
    /// </summary>
    public static class Kb
    {
        public static readonly string Path = System.IO.Path.Combine(AppContext.BaseDirectory, "umkb.json");

        public static MainKeys Keys()
        {
            var keys = new MainKeys();
            keys.Umkb.GetSemantic = keys.Umkb.GetName = keys.Umkb.GetValue = keys.Anj.SearchConceptList = "local";
            return keys;
        }

        private static readonly Lazy<Exception> _init = new Lazy<Exception>(() => Config.Initialize(Keys(), null, Path));

        /// <summary>Config.Initialize with keys and the knowledge base, once for the whole run.</summary>
        public static void Init() => Assert.Null(_init.Value);
    }
}
