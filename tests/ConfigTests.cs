/*
 * Checks Config.Initialize three ways: with keys and the knowledge-base path, after which unit 43
 * must have ru, en and la names; with a ready client built from a file URI and only en cached; and
 * with bad input, where each failure must come back as a returned exception rather than a thrown
 * one.
 */
using System.IO;
using NorvoTix;
using NorvoTix.Common;
using UMKBCoreAPI.Api;
using Xunit;

namespace Tests
{
    public class ConfigTests
    {
        [Fact]
        public void InitializeWithKeysLoadsRuEnAndLa()
        {
            Assert.Null(Config.Initialize(Kb.Keys(), null, Kb.Path));

            Assert.Equal("миллиграмм", Cache.GetUnit(43, "ru").value);
            Assert.Equal("milligram", Cache.GetUnit(43, "en").value);
            Assert.Equal("milligramma", Cache.GetUnit(43, "la").value);
        }

        [Fact]
        public void InitializeWithAClientAndAFileUri()
        {
            Assert.Null(Config.Initialize(UmkbApi: new UmkbApiWeb(new System.Uri(Kb.Path).AbsoluteUri), cacheLocalization: new() { "en" }));

            Assert.Equal(43u, Cache.GetUnit("mg", "en").value);
        }

        [Fact]
        public void InitializeReturnsErrorsInsteadOfThrowing()
        {
            Assert.NotNull(Config.Initialize());

            var keys = Kb.Keys();
            keys.Umkb.GetValue = "";
            Assert.NotNull(Config.Initialize(keys, null, Kb.Path));

            // A missing file surfaces as the file system's own FileNotFoundException.
            Assert.IsType<FileNotFoundException>(Config.Initialize(Kb.Keys(), null, Kb.Path + ".missing"));
        }
    }
}
