using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace PackageHandler
{
    /// <summary>
    /// The paths of the files inside the game's packages: every *.pak in the game folder, each a zip archive.
    /// </summary>
    public class PackageCollection
    {
        private readonly HashSet<string> files = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static PackageCollection GetDefault(string gamePath)
        {
            var collection = new PackageCollection();
            foreach (string package in Directory.GetFiles(gamePath, "*.pak"))
            {
                using (ZipArchive archive = ZipFile.OpenRead(package))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        collection.files.Add(Normalize(entry.FullName));
                    }
                }
            }
            return collection;
        }

        /// <summary>
        /// Whether a relative path, with '\' or '/' separators, is a file of the packages.
        /// </summary>
        public bool Contains(string relativePath)
        {
            return files.Contains(Normalize(relativePath));
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/');
        }
    }
}
