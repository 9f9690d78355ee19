/*
 * Defines the settings contract and a base class whose subclasses supply Read and Write storage;
 * the base adds the defaulted read, key prefixing and JSON conversion.
 */
using Newtonsoft.Json;

namespace JallaTra.Core.Data
{
    public interface ISettingsManager
    {
        T Read<T>(string key);
        T Read<T>(string key, T defaultValue);
        bool Write<T>(string key, T value);
    }

    /// <summary>
    /// Key-value settings: each platform stores the serialized values under namespaced keys.
    /// </summary>
    public abstract class SettingsManager : ISettingsManager
    {
        public const string UNIQUE_DAY_COUNT = "UNIQUE_DAY_COUNT";

        const string KeyNamespace = "JallaTra.Settings.";

        public abstract T Read<T>(string key);

        public abstract bool Write<T>(string key, T value);

        public T Read<T>(string key, T defaultValue)
        {
            // Reads once as object to test for a missing or null value, which gives defaultValue;
            // otherwise it reads the key again as T.
            return Read<object>(key) == null ? defaultValue : Read<T>(key);
        }

        protected string NamespacedKey(string key)
        {
            return KeyNamespace + key;
        }

        protected T Deserialize<T>(string serialized)
        {
            // A null stored string gives default(T), e.g. 0 for long, without calling the JSON
            // parser.
            return serialized == null ? default(T) : JsonConvert.DeserializeObject<T>(serialized);
        }

        protected string Serialize<T>(T value)
        {
            return value == null ? null : JsonConvert.SerializeObject(value);
        }
    }
}
