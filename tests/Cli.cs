/*
 * Runs the ReleModuleUtil and stub executables under mono as child processes. Each Cli instance
 * gives them its own new temp folder as the working directory and a registry subfolder through
 * MONO_REGISTRY_PATH. Executables are found in each project's bin/Debug/net48 output under Root,
 * the nearest ancestor of the test binaries that holds ReleModule.slnx. Tests run one at a time,
 * since some change the process-wide current directory or environment.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReleModule.Tests
{
    /// <summary>
    /// Runs ReleModuleUtil.exe under mono as a user does, in its own folder and registry store.
    /// </summary>
    public class Cli
    {
        public static readonly string Root = FindRoot();
        public readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        public readonly string Registry;

        public Cli()
        {
            Registry = Directory.CreateDirectory(Path.Combine(Folder, "registry")).FullName;
        }

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "ReleModule.slnx")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public static string Output(string project)
        {
            return Path.Combine(Root, project, "bin", "Debug", "net48");
        }

        public Process Start(string exe, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args);
            psi.WorkingDirectory = Folder;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.StandardOutputEncoding = System.Text.Encoding.UTF8;
            // Mono keeps the Microsoft.Win32 registry under this path, so device registrations
            // made by the child land in this Cli's folder.
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Registry;
            return Process.Start(psi);
        }

        /// <summary>Output lines and the exit status (its low byte).</summary>
        public string Run(string args, out int exitCode)
        {
            using (Process p = Start(Path.Combine(Output("ReleModuleUtil"), "ReleModuleUtil.exe"), args))
            {
                // Reading all the output before WaitForExit keeps a full output pipe from blocking
                // the child. ExitCode then holds only the low byte of the status, which is why
                // tests compare against values such as 9900 & 0xFF.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                exitCode = p.ExitCode;
                return output;
            }
        }
    }
}
