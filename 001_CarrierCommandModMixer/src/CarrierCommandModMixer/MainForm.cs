/*
 * Shows a window where the user enters a game folder, prefilled with the process's working
 * directory, and lists the mods detected there. The click handler copies the path, runs
 * ModDetector.Detect on a thread-pool task, and passes every list and status change through
 * DoSafe. Any exception from detection becomes the status text.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CarrierCommandModMixer
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
            gamePathTextBox.Text = Directory.GetCurrentDirectory();
        }

        private void detectButton_Click(object sender, EventArgs e)
        {
            // Read here on the UI thread, because the task uses only this copied string and not
            // the text box.
            string gamePath = gamePathTextBox.Text;
            // Detection reads every package and mod file, so it runs off the UI thread.
            Task.Run(() =>
            {
                try
                {
                    ModModel[] mods = ModDetector.Detect(gamePath);
                    modsListBox.DoSafe(list =>
                    {
                        list.Items.Clear();
                        // Each entry shows as its folder name through ModModel.ToString.
                        list.Items.AddRange(mods);
                    });
                    statusLabel.DoSafe(label => label.Text = mods.Length + " mods found");
                }
                catch (Exception ex)
                {
                    statusLabel.DoSafe(label => label.Text = ex.Message);
                }
            });
        }
    }
}
