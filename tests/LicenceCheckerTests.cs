/*
 * Runs the checker under mono on key files written through Licence1.Code.WriteFile, and asserts
 * the single letter it prints for each kind of file. Each test instance makes its own temporary
 * directory in the constructor and deletes it with its contents in Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Caltalor.Tests
{
    // The licence checker as a user runs it: mono ConsoleApplication1.exe <file>.
    // Files are written with the library's own WriteFile, with trial or invalid contents only.
    public class LicenceCheckerTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps tests that run side by side from sharing files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "licence-" + Guid.NewGuid().ToString("N"));

        public LicenceCheckerTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        private static string Run(string file)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConsoleApplication1.exe");
            // Both paths are quoted, so each reaches the checker as one argument even if it holds
            // spaces.
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + file + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process p = Process.Start(psi))
            {
                // Output is read to the end before waiting, so a full pipe cannot keep the process
                // blocked while the test waits for it to exit.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
                return output.Trim();
            }
        }

        private string Write(string name, string content)
        {
            string file = Path.Combine(dir, name);
            Assert.True(Licence1.Code.WriteFile(file, content));
            return file;
        }

        [Fact]
        public void CheckerPrintsTheOutcomeOfEachKindOfFile()
        {
            Assert.Equal("F", Run(Path.Combine(dir, "missing.lic")));
            Assert.Equal("N", Run(Write("garbage.lic", "not a key at all")));

            string fresh = Write("fresh.lic", "000000-000000");
            Assert.Equal("T", Run(fresh));
            string stamped;
            Assert.Equal("T", Licence1.Code.Check(fresh, false, out stamped));
            // Checking the fresh key in process shows what the checker writes back: the second six
            // digits become today's date as yyMMdd.
            Assert.Equal("000000-" + DateTime.Now.ToString("yyMMdd"), stamped);

            Assert.Equal("O", Run(Write("old.lic", "000000-" + DateTime.Now.AddMonths(-2).ToString("yyMMdd"))));
        }

        [Fact]
        public void TrialDateRulesAndMalformedContent()
        {
            // wrong length, an impossible trial date, a head no code table serves
            Assert.Equal("N", Run(Write("short.lic", "000000-00000")));
            // Month 13 cannot be a yyMMdd date, so this key is refused.
            Assert.Equal("N", Run(Write("baddate.lic", "000000-991399")));
            Assert.Equal("N", Run(Write("badhead.lic", "A00000-000000")));
            // A stamp three days old still prints T, while the two-month-old one above prints O.
            Assert.Equal("T", Run(Write("recent.lic", "000000-" + DateTime.Now.AddDays(-3).ToString("yyMMdd"))));
        }
    }
}
