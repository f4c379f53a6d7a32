/*
 * Builds the example MSBuild project with dotnet msbuild, with the makensis variable pointing at a
 * stub. Each test then checks the exit code, the installer file or the error text in the captured
 * output. Build passes the Script property only when it is not null, so null keeps the project's
 * default and "" passes an empty value. All three tests share the example directory and its output
 * file.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace NSISTask.Tests
{
    // Runs the example as its README says: dotnet msbuild, with makensis set to stubs/makensis.
    public class NSISTaskTests
    {
        /// <summary>
        /// This is the directory five levels above the test output directory, and the example and
        /// stubs paths are built from it.
        /// </summary>
        private static readonly string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../"));
        private static readonly string example = Path.Combine(root, "002_part/example/");

        private static int Build(string script, out string output)
        {
            // -nr:false turns off MSBuild node reuse, so no build node stays alive after the test.
            // The Script value is quoted so that a path with spaces stays one argument.
            var psi = new ProcessStartInfo("dotnet", "msbuild -nologo -nr:false \"" + example + "Instalador.proj\"" + (script == null ? "" : " \"-p:Script=" + script + "\""))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            psi.EnvironmentVariables["makensis"] = Path.Combine(root, "stubs/makensis");
            using (Process p = Process.Start(psi))
            {
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        [Fact]
        public void CompilesTheInstaller()
        {
            // The old installer is deleted first, so the later Exists check proves that this build
            // wrote it.
            File.Delete(example + "hola-setup.exe");
            string output;
            // The build log is the failure message, so a failed build shows why.
            Assert.True(Build(null, out output) == 0, output);
            Assert.True(File.Exists(example + "hola-setup.exe"));
        }

        [Fact]
        public void ReportsTheLastTwoLinesOfTheLogAgainstTheScript()
        {
            string script = Path.Combine(Path.GetTempPath(), "roto.nsi");
            File.WriteAllText(script, "Name \"Roto\"\nNoSuchCommand x\n");
            string output;
            Assert.NotEqual(0, Build(script, out output));
            // The expected line names the script as the file that has the error, followed by the
            // makensis error text.
            Assert.Contains(script + " : error : MakeNSIS returned an error: Error in script \"" + script
                + "\" on line 2 -- aborting creation process. Invalid command: \"NoSuchCommand\"", output);
        }

        [Fact]
        public void FailsWithoutSourceFile()
        {
            string output;
            // With an empty Script the task itself returns false, and MSBuild reports that.
            Assert.NotEqual(0, Build("", out output));
            Assert.Contains("\"NSISTask\" task returned false", output);
        }
    }
}
