using System;
using System.Linq;

namespace DalreRel.Tools.LinkHelper
{
    /// <summary>
    /// draderex link handler: opens the links and switches of its command line through the Invoker
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // arguments holding blanks are quoted again, as Tools.ParseCmdLine reads them
            string cmdLine = string.Join(" ", args.Select(arg => arg.Contains(" ") ? "\"" + arg + "\"" : arg));
            new Invoker(cmdLine).Invoke();
        }
    }
}
