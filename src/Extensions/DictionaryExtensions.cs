/*
 * Returns the value stored under a key, or the given fallback when the key is missing.
 */
namespace Assets.Scripts.Extensions
{
    public static class DictionaryExtensions
    {
        public static V GetValueOrDefault<K, V>(this System.Collections.Generic.Dictionary<K, V> dict, K key, V defaultValue)
        {
            return dict.ContainsKey(key) ? dict[key] : defaultValue;
        }
    }
}
