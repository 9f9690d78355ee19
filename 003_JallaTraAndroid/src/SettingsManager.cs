/*
 * Backs the core settings store with MAUI Preferences: each key passes through NamespacedKey and
 * each value is stored as a serialized string. Read of a missing key deserializes null. Write
 * returns false instead of throwing when Preferences.Set fails.
 */
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using System;

namespace JallaTra.Android
{
    public class SettingsManager : JallaTra.Core.Data.SettingsManager
    {
        public override T Read<T>(string key) {
            var serialized = Microsoft.Maui.Storage.Preferences.Get(NamespacedKey(key), null);
            return Deserialize<T>(serialized);
        }

        public override bool Write<T>(string key, T value) {
            string namespacedKey = NamespacedKey(key);
            string serialized = Serialize(value);

            try
            {
                Microsoft.Maui.Storage.Preferences.Set(namespacedKey, serialized);
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }
    }
}
