using System;
using System.IO;
using System.Linq;

namespace E_CommerceLib.Helper
{
    public static class Extension
    {
        public static void Log(Exception e, string action)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "error.log"),
                DateTime.Now.ToString("s") + " " + action + ": " + e + Environment.NewLine);
        }

        // a text made safe for a file name: Turkish letters to plain Latin ones, other signs to "-", lower case
        public static string SafeText(string text)
        {
            const string turkish = "çğıöşü", latin = "cgiosu";
            return new string(text.Replace('İ', 'i').ToLowerInvariant().Select(c =>
                turkish.IndexOf(c) >= 0 ? latin[turkish.IndexOf(c)] : c < 128 && char.IsLetterOrDigit(c) ? c : '-').ToArray());
        }
    }
}
