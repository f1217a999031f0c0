/*
 * Runs the library's two entry points from the command line, either the check dialog or the full
 * update sequence, and prints what they report. Flags are picked out wherever they appear; the
 * other arguments are kept in order as positional words, and their count and first word choose the
 * mode. Any other shape prints the usage and exits with 2.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using UpdateManagerUI;

namespace Example
{
    /// <summary>
    /// Does what a product does with the library:
    ///   Example update PRODUCT TITLE VERSION [TITLE64 VERSION64] [--country=CC] [--force]
    ///   Example dialog PRODUCT TITLE VERSION [--force]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // Positional words only: for "update P Product 1.0 --force" this holds update, P,
            // Product and 1.0, while force becomes true.
            List<string> words = new List<string>();
            string countryCode = null;
            bool force = false;
            foreach (string arg in args)
            {
                if (arg == "--force")
                {
                    force = true;
                }
                else if (arg.StartsWith("--country="))
                {
                    // "--country=CA" gives "CA" and a bare "--country=" gives an empty string
                    // rather than null; when the flag is repeated, the last one wins.
                    countryCode = arg.Substring("--country=".Length);
                }
                else
                {
                    words.Add(arg);
                }
            }
            // The dialog takes exactly PRODUCT, TITLE and VERSION after the mode word, so a 64-bit
            // pair here falls through to the usage text.
            if (words.Count == 4 && words[0] == "dialog")
            {
                using (CheckForUpdateForm form = new CheckForUpdateForm(words[1], words[2], words[3]))
                {
                    form.ForceUpdateFound = force;
                    Console.WriteLine("DialogResult: " + form.ShowDialog());
                    Console.WriteLine("UpdateAvailable: " + form.UpdateAvailable);
                }
                return 0;
            }
            if ((words.Count == 4 || words.Count == 6) && words[0] == "update")
            {
                Updater updater = new Updater();
                if (words.Count == 6)
                {
                    // Reorders the command line's PRODUCT TITLE VERSION TITLE64 VERSION64 into the
                    // method's order of product, title, 64-bit title, version and 64-bit version.
                    updater.Update(words[1], words[2], words[4], words[3], words[5], countryCode, force);
                }
                else
                {
                    updater.Update(words[1], words[2], words[3], countryCode, force);
                }
                Console.WriteLine("IsUpdateAvailable: " + updater.IsUpdateAvailable);
                Console.WriteLine("IsUpdateSuccessful: " + updater.IsUpdateSuccessful);
                Console.WriteLine("ErrorMessage: " + updater.ErrorMessage);
                // Exits with 0 whatever the outcome; success or failure is read from the printed
                // lines.
                return 0;
            }
            Console.Error.WriteLine("usage: Example update PRODUCT TITLE VERSION [TITLE64 VERSION64] [--country=CC] [--force]");
            Console.Error.WriteLine("       Example dialog PRODUCT TITLE VERSION [--force]");
            return 2;
        }
    }
}
