// Stand-in for Windows's rundll32.exe, which runs an entry point of a DLL: "rundll32 <dll>[,| ]<entry> [args]".
// Holds only the call the project makes: "dfshim.dll CleanOnlineAppCache" (032 draderex.UserProfileCleaner), which
// clears ClickOnce's online application cache. That cache does not exist here, so there is nothing to clean and the
// call succeeds. Any other DLL or entry point is not found, as Windows reports it, with exit code 1.
using System;

namespace rundll32
{
    class Program
    {
        static int Main(string[] args)
        {
            string[] call = string.Join(" ", args).Split(new[] { ' ', ',' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string dll = call.Length > 0 ? call[0].ToLowerInvariant() : "";
            string entry = call.Length > 1 ? call[1] : "";

            if ((dll == "dfshim" || dll == "dfshim.dll") && entry == "CleanOnlineAppCache")
            {
                return 0;
            }

            Console.Error.WriteLine("rundll32: {0}: missing entry: {1}", dll, entry);
            return 1;
        }
    }
}
