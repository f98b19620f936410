// Stand-in for Microsoft.WindowsAPICodePack (Shell, Taskbar): the Windows taskbar jump list does not
// exist here, so the list is only kept in memory. Holds only the members the project calls.
using System.Collections.Generic;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public struct IconReference
    {
        public IconReference(string moduleName, int resourceId)
        {
            ModuleName = moduleName;
            ResourceId = resourceId;
        }

        public string ModuleName { get; set; }

        public int ResourceId { get; set; }
    }
}

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    using Microsoft.WindowsAPICodePack.Shell;

    public enum JumpListKnownCategoryType
    {
        Neither,
        Recent,
        Frequent
    }

    public interface IJumpListTask
    {
    }

    public class JumpListSeparator : IJumpListTask
    {
    }

    public class JumpListLink : IJumpListTask
    {
        public JumpListLink(string pathValue, string titleValue)
        {
            Path = pathValue;
            Title = titleValue;
        }

        public string Path { get; set; }

        public string Title { get; set; }

        public string Arguments { get; set; }

        public IconReference IconReference { get; set; }

        /// <summary>Adds the link to the recent items; there is no shell here to keep them.</summary>
        public void AddToRecent()
        {
        }
    }

    public class JumpList
    {
        private readonly List<IJumpListTask> userTasks = new List<IJumpListTask>();

        public static JumpList CreateJumpList()
        {
            return new JumpList();
        }

        public JumpListKnownCategoryType KnownCategoryToDisplay { get; set; }

        /// <summary>The Windows default number of jump list slots.</summary>
        public uint MaxSlotsInList
        {
            get { return 10; }
        }

        public void AddUserTasks(params IJumpListTask[] tasks)
        {
            userTasks.AddRange(tasks);
        }

        /// <summary>Hands the list to the taskbar; there is no taskbar here.</summary>
        public void Refresh()
        {
        }
    }
}
