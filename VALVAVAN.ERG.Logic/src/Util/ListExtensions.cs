namespace VALVAVAN.ERG.Logic.Util {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Extension Methods for <see cref="List{T}"/>.
    /// </summary>
    public static class ListExtensions {
        /// <summary>
        /// If the list contains any elements the list will be returned. Otherwise the given action will be executed and returned.
        /// </summary>
        public static List<T> IfEmpty<T>(this List<T> list, Func<List<T>> action) {
            // Action runs only when the list is empty; a null list throws on Count.
            return list.Count >= 1 ? list : action.Invoke();
        }

        /// <summary>
        /// Checks if the lists have the same items, in any order. Uses the given comparer to
        /// determine equality.
        /// </summary>
        public static bool ElementsEqual<T>(this List<T> list, List<T> other, IEqualityComparer<T> comparer) {
            // Two nulls compare as unequal.
            if (list == null || other == null || list.Count != other.Count) {
                return false;
            }
            // Except is set-based, so each item's count is compared too: [a,a,b] and [a,b,b] differ.
            var thisExceptThat = list.Except(other, comparer).ToList();
            var thatExceptThis = other.Except(list, comparer).ToList();
            return !thisExceptThat.Any() && !thatExceptThis.Any()
                && list.All(item => list.Count(x => comparer.Equals(x, item)) == other.Count(x => comparer.Equals(x, item)));
        }
    }
}
