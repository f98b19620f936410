/*
 * Keyed collection of tools. It enumerates as ITool, but both indexers, by position and by string
 * key, return IToolInstance.
 */
using System.Collections.Generic;

namespace draderex.Menu.Core.Interfaces
{
    public interface IToolbar : IEnumerable<ITool>
    {
        #region Properties
        IToolbarsManager ToolbarsManager { get; }
        void Add(ITool tool);
        void Remove(ITool tool);
        void Clear();
        bool ContainsKey(string key);
        bool Contains(ITool tool);
        int Count { get; }
        IToolInstance this[int index] { get; }
        IToolInstance this[string key] { get; }
        #endregion

        /// <summary>
        /// The mergeOrder and showInCustomizer defaults are compiled into each call site. If a
        /// default changes, callers must be recompiled before they use the new value.
        /// </summary>
        ITool CreateTool(string key, string caption, int mergeOrder = 0, bool showInCustomizer = false);
        ITool CreateToolLabel(string key, string caption, int mergeOrder = 0, bool showInCustomizer = false);
        IToolState CreateToolState(string key, string caption, bool isChecked, int mergeOrder = 0, bool showInCustomizer = false);
        IToolGroup CreateToolGroup(string key, string caption, int mergeOrder = 0, bool showInCustomizer = false);

        void DisableTool(string key);
    }
}
