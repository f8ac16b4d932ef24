using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace tests
{
    // Starts a program of the project from the tests' folder the way the README does: mono <exe> <args>.
    static class Mono
    {
        public static Process Start(string exe, params string[] args)
        {
            // The exe path is resolved against the test assembly's base directory, and it and
            // every argument are wrapped in double quotes so paths with spaces stay one argument.
            var arguments = string.Join(" ", new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) }.Concat(args).Select(a => "\"" + a + "\""));
            // Redirecting standard output requires UseShellExecute to be false.
            return Process.Start(new ProcessStartInfo("mono", arguments) { UseShellExecute = false, RedirectStandardOutput = true });
        }

        public static void Run(string exe, params string[] args)
        {
            using (var process = Start(exe, args))
            {
                // Waits at most 60000 ms (one minute), then kills the process.
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                }
            }
        }

        public static string TempDir()
        {
            // A new GUID name gives each call its own folder.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }
    }
}
