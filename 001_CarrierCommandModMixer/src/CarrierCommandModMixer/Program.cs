/*
 * Starts the program in two stages. A launch with no arguments relaunches the same executable with
 * elevation, using the runas verb and one argument. That second instance opens the main form.
 */
using System;
using System.Windows.Forms;

namespace CarrierCommandModMixer
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // Any argument skips the relaunch, and its text is never checked, so "escalated" only
            // needs to make the array non-empty.
            if (args.Length == 0)
            {
                System.Diagnostics.ProcessStartInfo proc = new System.Diagnostics.ProcessStartInfo
                {
                    FileName = Application.ExecutablePath,
                    WorkingDirectory = Application.StartupPath,
                    Arguments = "escalated",
                    Verb = "runas"
                };
                // This first instance then returns from Main and exits, leaving the window to the
                // elevated copy.
                System.Diagnostics.Process.Start(proc);
            }
            else
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainForm());
            }
        }
    }
}
