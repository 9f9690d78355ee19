/*
 * Reads a Bundle entry as a long by parsing its text. A null bundle, a missing or empty value, or
 * text that does not parse, such as "4.2", gives null.
 */
using System;
using Android.OS;

namespace JallaTra.Android
{
    public static class BundleExtensions
    {
        public static long? GetSafeLong(this Bundle bundle, String key)
        {
            String value = (bundle?.Get(key))?.ToString();
            if (!String.IsNullOrEmpty(value))
            {
                try
                {
                    return long.Parse(value);
                }
                catch (Exception) { }
            }

            return null;
        }
    }
}
