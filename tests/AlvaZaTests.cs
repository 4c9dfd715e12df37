/*
 * Checks the argument list that AlvaZa.exe passes to vapp.exe. Each test gets its own temporary
 * folder holding copies of both programs, starts the launcher under mono, and reads back the line
 * that vapp.exe appended to vapp.log. Because vapp.log keeps growing across calls within one test,
 * each call names which line it expects.
 */
using System.IO;
using Xunit;

namespace Tests
{
    // AlvaZa.exe with the vapp stand-in beside it; vapp.log shows each argument vapp.exe received in brackets.
    public class AlvaZaTests
    {
        private readonly string folder = Mono.TempFolder();

        public AlvaZaTests()
        {
            File.Copy(Path.Combine(Mono.Out, "AlvaZa.exe"), Path.Combine(folder, "AlvaZa.exe"));
            File.Copy(Path.Combine(Mono.Out, "vapp.exe"), Path.Combine(folder, "vapp.exe"));
        }

        private string Launch(int run, params string[] args)
        {
            Mono.Run(Path.Combine(folder, "AlvaZa.exe"), folder, null, args);
            return Mono.WaitForLine(Path.Combine(folder, "vapp.log"), run);
        }

        [Fact]
        public void DesignerCommandComesFirstAndUserArgumentsAreQuoted()
        {
            Assert.Equal("[openreportdesigner.command]", Launch(1));
            // Quotes around an argument are dropped, an empty argument survives as [], and an
            // inner quote is kept.
            Assert.Equal("[openreportdesigner.command][a b][][c d][e\"f]", Launch(2, "a b", "", "\"c d\"", "e\"f"));
            Assert.Equal("[openreportdesigner.command][C:\\My Folder\\][x]", Launch(3, "C:\\My Folder\\", "x"));
        }

        [Fact]
        public void ReportArgumentsAreForwardedWithoutDesignerCommand()
        {
            Assert.Equal("[a b.vrep]", Launch(1, "\"a b.vrep\""));
            Assert.Equal("[x][r.vrep]", Launch(2, "x", "r.vrep"));
        }
    }
}
