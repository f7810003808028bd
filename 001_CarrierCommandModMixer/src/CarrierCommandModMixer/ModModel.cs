using PackageHandler;
using System.IO;
using System.Linq;

namespace CarrierCommandModMixer
{
    /// <summary>
    /// A top-level folder of the game folder that may be a mod; it shows as the folder's name.
    /// </summary>
    public class ModModel
    {
        private readonly string folder;

        public ModModel(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// True when at least one file under the folder, by its path relative to the folder, replaces a file of the packages.
        /// </summary>
        public bool CheckIsActuallyRealMod(PackageCollection gamedata)
        {
            return Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
                .Any(file => gamedata.Contains(file.Substring(folder.Length + 1)));
        }

        public override string ToString()
        {
            return Path.GetFileName(folder);
        }
    }
}
