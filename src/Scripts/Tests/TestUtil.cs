/*
 * Exposes ToTimestamp to tests; a date of unspecified kind is read as local time before conversion
 * to Unix seconds.
 */
using System;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix
{
    public static class TestUtil
    {
        public static long UnixTimestampFromDateTime(DateTime date)
        {
            return date.ToTimestamp();
        }
    }
}
