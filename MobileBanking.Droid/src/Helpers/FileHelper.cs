using System;
using System.IO;
using MobileBanking.Helpers;

namespace MobileBanking.Droid.Helpers
{
    /// <summary>
    /// The app's local data folder and the temporary folder.
    /// </summary>
    public class FileHelper : IFileHelper
    {
        public string GetLocalFilePath(string filename)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), GetType().Assembly.GetName().Name);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, filename);
        }

        public string GetTempFilePath(string filename) => Path.Combine(Path.GetTempPath(), filename);
    }
}
