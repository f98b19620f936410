/*
 * Replaces every occurrence of a substring under a caller-chosen StringComparison, taking the
 * replacement either as a fixed string or from a factory called at most once, on the first match,
 * and not at all when nothing matches. A null or empty source or oldValue returns source
 * unchanged.
 */
using System;

namespace draderex.Menu.Core.Foundation
{
    public static class StringHelper
    {
        #region Methods
        public static string Replace(string source, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (newValue == null)
            {
                throw new ArgumentNullException("newValue");
            }

            return _Replace(source, oldValue, newValue, null, comparisonType);
        }

        public static string Replace(string source, string oldValue, Func<string> getNewValue, StringComparison comparisonType)
        {
            if (getNewValue == null)
            {
                throw new ArgumentNullException("getNewValue");
            }
            return _Replace(source, oldValue, null, getNewValue, comparisonType);
        }

        private static string _Replace(string source, string oldValue, string newValue, Func<string> getNewValue, StringComparison comparisonType)
        {
            // error checks
            if (string.IsNullOrEmpty(source))
            {
                return source;
            }

            if (string.IsNullOrEmpty(oldValue))
            {
                return source;
            }

            int index = 0;
            int lastIndex = 0;

            // The flag starts true for a fixed string; for a factory it starts false and flips
            // after the single call.
            var isDynamicString = (getNewValue == null);
            while ((index = source.IndexOf(oldValue, lastIndex, comparisonType)) > -1)
            {
                if (!isDynamicString)
                {
                    newValue = getNewValue();
                    isDynamicString = true;
                }
                source = source.Substring(0, index) + newValue + source.Substring(index + oldValue.Length);
                // Searching resumes after the inserted text so a replacement containing oldValue
                // is not matched again; replacing "a" with "aa" in "ab" gives "aab" and stops.
                lastIndex = index + (newValue ?? string.Empty).Length;
            }
            return source;
        }
        #endregion
    }
}
