// Stand-in for the SMDateTime library: Unix time in seconds.
using System;

namespace SMDateTime
{
    public static class Converter
    {
        public static long GetNowUnixTime() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public static long DateTimeToUnixTime(DateTime dateTime) => new DateTimeOffset(dateTime).ToUnixTimeSeconds();
    }
}
