/*
 * Persists one string to a fixed file name in the MyDocuments special folder and reads it back.
 * SaveData replaces the whole file on every call. ReadData returns an empty string when the file
 * does not exist yet, so a caller cannot tell a missing file from an empty saved one.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace NewClock.Helpers
{
    public class FileHelper
    {
        private static string CityFileName = "myCIty.txt";

        public FileHelper()
        {
        }

        public static void SaveData(string text)
        {
            var folder = "";
            // Both branches resolve the same folder, so iOS and other platforms read and write one
            // path.
            if (Device.RuntimePlatform == Device.iOS)
                folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            else
                folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            // WriteAllText creates the file or truncates an existing one before writing.
            File.WriteAllText(Path.Combine(folder, CityFileName), text);
        }

        public static string ReadData()
        {
            var folder = "";
            if (Device.RuntimePlatform == Device.iOS)
                folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            else
                folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var filePath = Path.Combine(folder, CityFileName);
            if (File.Exists(filePath))
                return File.ReadAllText(filePath);
            return "";
        }
    }
}
