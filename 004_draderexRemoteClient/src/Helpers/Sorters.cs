using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace draderex.RemoteClient.Helpers
{
    public static class Sorters
    {
        /// <summary>
        /// Sortiert die Collection stabil an Ort und Stelle (Move), damit gebundene Listen die Einträge behalten.
        /// </summary>
        public static void Sort<T, TKey>(ObservableCollection<T> collection, Func<T, TKey> keySelector)
        {
            var sorted = collection.OrderBy(keySelector).ToList();
            for (var i = 0; i < sorted.Count; i++)
            {
                collection.Move(collection.IndexOf(sorted[i]), i);
            }
        }
    }
}
