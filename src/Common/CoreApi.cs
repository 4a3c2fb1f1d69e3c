using UMKBCoreAPI.Models.Enums;

namespace Common
{
    /// <summary>
    /// Holds the one process-wide client. Every concept search and unit lookup in this library
    /// reads it, so it must be set before the first conversion.
    /// </summary>
    public static class CoreApi
    {
        /// <summary>
        /// Внутренняя переменная для записи API клиента UMKB
        /// </summary>
        private static UMKBCoreAPI.Interfaces.IUmkbApiInterface _umkbApi;

        /// <summary>
        /// API клиент для обращения в UMKB
        /// </summary>
        public static UMKBCoreAPI.Interfaces.IUmkbApiInterface UmkbApi
        {
            get
            {
                return _umkbApi;
            }
            set
            {
                _umkbApi = value;
            }
        }
    }
}
