/*
 * Holds the array of LRUServiceEntry items. The parameterless constructor gives an empty array,
 * the list constructor copies the entries, and the array constructor keeps the caller's array
 * itself.
 */
using System.Collections.Generic;
using draderex.Menu.Core.Foundation;

namespace DalreRel.Win.MenuApp
{
    public class LRUServiceList
    {
        public LRUServiceEntry[] LRUServices;

        public LRUServiceList()
        {
            LRUServices = new LRUServiceEntry[0];
        }

        public LRUServiceList(List<LRUServiceEntry> entries)
        {
            LRUServices = entries.ToArray();
        }

        public LRUServiceList(LRUServiceEntry[] entries)
        {
            LRUServices = entries;
        }
    }
}
