/*
 * Builds a throwaway game folder holding a zip named data.pak and checks that detection names only
 * the folder whose files match package entries. It then drives MainForm through its controls by
 * name and pumps messages until the worker's results show. A separate test launches the built exe
 * under mono and searches /proc for a relaunched copy with an escalated argument.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using CarrierCommandModMixer;
using PackageHandler;
using Xunit;

namespace Tests
{
    public class ModMixerTests
    {
        // A game folder with a package, a mod that replaces a file in one of its subfolders,
        // a folder of saved games and an empty folder.
        private static string MakeGameFolder()
        {
            string game = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // BetterSea's file has the relative path textures/sea.txt, which matches an entry.
            // saves/slot1.txt gives slot1.txt, which does not match data/slot1.txt, and empty has
            // no files at all.
            Directory.CreateDirectory(Path.Combine(game, "BetterSea", "textures"));
            Directory.CreateDirectory(Path.Combine(game, "saves"));
            Directory.CreateDirectory(Path.Combine(game, "empty"));
            File.WriteAllText(Path.Combine(game, "BetterSea", "textures", "sea.txt"), "calm");
            File.WriteAllText(Path.Combine(game, "saves", "slot1.txt"), "island 3");
            using (ZipArchive package = ZipFile.Open(Path.Combine(game, "data.pak"), ZipArchiveMode.Create))
            {
                package.CreateEntry("textures/sea.txt");
                package.CreateEntry("data/slot1.txt");
            }
            return game;
        }

        // Pumps the UI thread's messages, so the worker's DoSafe calls run, for five seconds at most.
        private static void PumpWhile(Func<bool> waiting)
        {
            // Returns quietly on timeout, so the assertion that follows reports the failure.
            for (int i = 0; i < 500 && waiting(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        [Fact]
        public void StartWithoutArgumentRelaunchesTheExeEscalated()
        {
            string exe = typeof(MainForm).Assembly.Location;
            // After the first instance exits, the loop polls for up to 100 × 100 ms = 10 s.
            Process.Start("mono", "\"" + exe + "\"").WaitForExit();
            Process relaunched = null;
            for (int i = 0; i < 100 && relaunched == null; i++)
            {
                System.Threading.Thread.Sleep(100);
                // /proc/<pid>/cmdline ends each argument with a NUL byte, so a match ends with the
                // exe path followed by escalated.
                relaunched = Directory.GetDirectories("/proc").Where(dir => File.Exists(Path.Combine(dir, "cmdline")))
                    .Where(dir => File.ReadAllText(Path.Combine(dir, "cmdline")).EndsWith(exe + "\0escalated\0"))
                    .Select(dir => Process.GetProcessById(int.Parse(Path.GetFileName(dir)))).FirstOrDefault();
            }
            Assert.NotNull(relaunched);
            System.Threading.Thread.Sleep(2000);
            Assert.False(relaunched.HasExited);
            relaunched.Kill();
        }

        [Fact]
        public void DetectFindsOnlyFoldersThatReplaceAPackagedFile()
        {
            string game = MakeGameFolder();
            Assert.Equal(new[] { "BetterSea" }, ModDetector.Detect(game).Select(mod => mod.ToString()));
            // Backslashes pass because paths are normalized to '/' before lookup.
            Assert.True(PackageCollection.GetDefault(game).Contains("textures\\sea.txt"));
            Directory.Delete(game, true);
        }

        [Fact]
        public void MainFormListsTheModsAndShowsErrorsInTheStatusLabel()
        {
            string game = MakeGameFolder();
            using (var form = new MainForm())
            {
                form.Show();
                Control box = form.Controls["gamePathTextBox"], button = form.Controls["detectButton"], status = form.Controls["statusLabel"];
                var list = (ListBox)form.Controls["modsListBox"];
                box.Text = game;
                ((Button)button).PerformClick();
                PumpWhile(() => list.Items.Count == 0);
                Assert.Equal(new[] { "BetterSea" }, list.Items.Cast<object>().Select(mod => mod.ToString()));

                // Kept so that the second wait can tell when the error text replaces the found
                // count.
                string found = status.Text;
                box.Text = "";
                ((Button)button).PerformClick();
                PumpWhile(() => status.Text == found);
                // The expected text is the message that Detect("") throws when it is called
                // directly.
                Assert.Equal(Record.Exception(() => ModDetector.Detect("")).Message, status.Text);
            }
            Directory.Delete(game, true);
        }
    }
}
