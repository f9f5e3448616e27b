/*
 * Writes a new zip archive at the given path. Each listed path that exists becomes one entry,
 * stored under its bare file name with no directory part.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace MITEVEX.Core.Utilities
{
    public static class CompressionUtilities
    {
        public static void CompressToZipFile(string zipFileLocation, List<string> filesToZip)
        {
            // FileMode.Create overwrites any file already at this path, so an earlier archive is
            // replaced, not added to.
            using (FileStream zipToOpen = new FileStream(zipFileLocation, FileMode.Create))
            {
                using (ZipArchive archive = new ZipArchive(zipToOpen, ZipArchiveMode.Create))
                {
                    foreach (string file in filesToZip)
                    {
                        // Paths that don't exist are skipped without an error, so an empty or
                        // all-missing list still yields a valid, empty archive.
                        if (!File.Exists(file))
                            continue;

                        // Directory parts are dropped, so two inputs with the same file name from
                        // different folders become two entries with the same name.
                        string fileName = Path.GetFileName(file);
                        ZipArchiveEntry readmeEntry = archive.CreateEntryFromFile(file, fileName);
                    }
                }
            }
        }
    }
}
