/*
 * Finds installed mods by treating each immediate subfolder of the game path as a candidate. It
 * keeps only folders that pass a check against the game's default package collection.
 */
using PackageHandler;
using System.Linq;

namespace CarrierCommandModMixer
{
    public static class ModDetector
    {
        public static ModModel[] Detect(string gamePath)
        {
            string[] allFolders = System.IO.Directory.GetDirectories(gamePath);

            var assumedMods = allFolders.Select(folder => new ModModel(folder));
            var gamedata = PackageCollection.GetDefault(gamePath);
            // This query is deferred, so each folder's check runs only when ToArray enumerates it.
            var filtered = assumedMods.Where(mod => mod.CheckIsActuallyRealMod(gamedata));

            return filtered.ToArray();
        }
    }
}
