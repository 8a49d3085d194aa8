namespace Assets.Scripts.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    public static class CollectionExtensions
    {
        public static bool None<T>(this IEnumerable<T> items)
        {
            return !items.Any();
        }

        /// <summary>
        /// A random item other than except, unless the list holds nothing else.
        /// </summary>
        public static T Random<T>(this IList<T> items, T except = default(T))
        {
            var others = items.Where(x => !Equals(x, except)).ToList();
            var pool = others.Any() ? others : items.ToList();
            return pool[UnityEngine.Random.Range(0, pool.Count)];
        }

        public static bool IsNotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}

namespace Assets.Scripts
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// In Assets.Scripts itself, as TimeManager and MainMenuManager call Each without a using.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void Each<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
