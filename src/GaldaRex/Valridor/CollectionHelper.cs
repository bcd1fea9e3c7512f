using System.Collections.Generic;
using System.Linq;

namespace GaldaRex.Valridor
{
    /// <summary>
    /// Extension methods on sequences, used by the other helpers.
    /// </summary>
    public static class CollectionHelper
    {
        /// <summary>
        /// Tests whether the sequence has no element.
        /// </summary>
        public static bool None<T>(this IEnumerable<T> @this)
        {
            return !@this.Any();
        }

        /// <summary>
        /// Returns every element but the last; an empty sequence stays empty.
        /// </summary>
        public static IEnumerable<T> AllButLast<T>(this IEnumerable<T> @this)
        {
            List<T> list = @this.ToList();
            return list.Take(list.Count - 1);
        }

        /// <summary>
        /// Joins the elements' texts with the separator between them.
        /// </summary>
        public static string JoinString<T>(this IEnumerable<T> @this, string separator)
        {
            return string.Join(separator, @this);
        }
    }
}
