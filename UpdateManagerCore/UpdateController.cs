using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Xml;

namespace UpdateManagerCore
{
    /// <summary>
    /// Checks the update server named by the calling program's setting UpdateServerUrl, downloads
    /// the installers it lists and runs them. The server holds updates.xml, one update element an
    /// entry: product, version, bits, an optional country, and the installer's file beside it.
    /// </summary>
    public class UpdateController
    {
        private const string UpdateInformationFile = "updates.xml";
        private const int _bit32 = 32;
        private const int _bit64 = 64;
        private readonly Action<long, long> _progressCallback;
        private readonly Dictionary<int, Uri> _installers = new Dictionary<int, Uri>();
        private readonly Dictionary<int, string> _downloaded = new Dictionary<int, string>();
        private string _updateVersion;

        public UpdateController(Action<long, long> progressCallback)
        {
            _progressCallback = progressCallback;
        }

        public string UpdateVersion
        {
            get { return _updateVersion; }
        }

        public bool CheckForUpdate(string productID, string currentVersion, bool forceUpdate)
        {
            return CheckForUpdateEx(productID, currentVersion, forceUpdate, _bit32, null);
        }

        /// <summary>
        /// True when the newest entry for the product, the bits and the country (or for all
        /// countries) is newer than currentVersion, or, with forceUpdate, when there is one.
        /// </summary>
        public bool CheckForUpdateEx(string productID, string currentVersion, bool forceUpdate, int bits, string countryCode)
        {
            Uri server = new Uri(ConfigurationManager.AppSettings["UpdateServerUrl"]);
            XmlDocument information = ReadUpdateInformation(new Uri(server, UpdateInformationFile));

            XmlElement newest = null;
            foreach (XmlElement entry in information.SelectNodes("/updates/update"))
            {
                string country = entry.GetAttribute("country");
                if (entry.GetAttribute("product") == productID && entry.GetAttribute("bits") == bits.ToString()
                    && (country.Length == 0 || country == countryCode)
                    && (newest == null || VersionOf(entry) > VersionOf(newest)))
                {
                    newest = entry;
                }
            }
            if (newest == null || (!forceUpdate && VersionOf(newest) <= ParseVersion(currentVersion)))
            {
                return false;
            }
            _updateVersion = newest.GetAttribute("version");
            _installers[bits] = new Uri(server, newest.GetAttribute("installer"));
            return true;
        }

        /// <summary>
        /// Downloads the installer of each flagged update that a check found; true when all arrived.
        /// </summary>
        public bool DownloadUpdates(bool isUpdate32Available, bool isUpdate64Available)
        {
            return (!isUpdate32Available || Download(_bit32)) & (!isUpdate64Available || Download(_bit64));
        }

        public bool InstallUpdate()
        {
            return InstallUpdate(_bit32);
        }

        /// <summary>
        /// Runs the downloaded installer for the bits; true when it ran and exited with 0.
        /// </summary>
        public bool InstallUpdate(int bits)
        {
            string installer;
            if (!_downloaded.TryGetValue(bits, out installer))
            {
                return false;
            }
            try
            {
                using (Process process = Process.Start(installer))
                {
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Win32Exception)
            {
                // The downloaded file could not be started as a program.
                return false;
            }
        }

        private bool Download(int bits)
        {
            Uri installer;
            if (!_installers.TryGetValue(bits, out installer))
            {
                return false;
            }
            string folder = Path.Combine(Path.GetTempPath(), "UpdateManager", bits.ToString());
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, Path.GetFileName(installer.LocalPath));
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(installer, file);
            }
            _downloaded[bits] = file;
            return true;
        }

        private static Version VersionOf(XmlElement entry)
        {
            return ParseVersion(entry.GetAttribute("version"));
        }

        /// <summary>
        /// Missing parts count as 0, so that 2.0 and 2.0.0 are the same version.
        /// </summary>
        private static Version ParseVersion(string text)
        {
            Version version = new Version(text);
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }

        /// <summary>
        /// Reports the bytes read so far to the progress callback, where the total is known.
        /// </summary>
        private XmlDocument ReadUpdateInformation(Uri address)
        {
            using (WebResponse response = WebRequest.Create(address).GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream content = new MemoryStream())
            {
                byte[] buffer = new byte[4096];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    content.Write(buffer, 0, read);
                    if (_progressCallback != null && response.ContentLength > 0)
                    {
                        _progressCallback(content.Length, response.ContentLength);
                    }
                }
                content.Position = 0;
                XmlDocument information = new XmlDocument();
                information.Load(content);
                return information;
            }
        }
    }
}
