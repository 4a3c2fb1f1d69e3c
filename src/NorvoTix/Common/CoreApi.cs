using UMKBCoreAPI.Interfaces;

namespace NorvoTix.Common
{
    /// <summary>
    /// Ядро DB EP
    /// </summary>
    public static class CoreApi
    {
        /// <summary>
        /// API UMKB
        /// </summary>
        public static IUmkbApiInterface UmkbApi { get; set; }
    }
}
