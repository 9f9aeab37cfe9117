// Stand-in for NasPerformanceTests.exe, the maker's separate disk-speed test program that the
// diagnostics dialog starts with the device's IP address. That program cannot be had here: this one
// only says which device it was started for and that it measures nothing.
using System;

namespace NasPerformanceTests
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("NasPerformanceTests stand-in: no disk-speed tests run for " + (args.Length > 0 ? args[0] : "no device"));
            return 0;
        }
    }
}
