// Stand-in for Setup.exe, the installer of the maker's desktop app, a separate program that the
// Finish page starts from ..\Installs beside the program's folder. That program cannot be had here:
// this one installs nothing and says so.
using System;

namespace DesktopAppSetup
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Desktop app installer stand-in: nothing is installed");
            return 0;
        }
    }
}
