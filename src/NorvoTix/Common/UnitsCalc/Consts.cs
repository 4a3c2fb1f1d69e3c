using System.Collections.Generic;

namespace NorvoTix.Common.UnitsCalc
{
    public static class Consts
    {
        public static class Units
        {
            /// <summary>
            /// The units library (56) to search unit texts in.
            /// </summary>
            public static List<ushort> lib => new List<ushort> { 56 };
        }
    }
}
