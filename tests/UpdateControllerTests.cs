/*
 * Tests UpdateController directly against the server folder that Stand lays out, with no dialogs
 * involved. The tests cover version comparison, country and bits matching, and forced checks. They
 * also cover exceptions for bad or missing update information, progress reports, and the false
 * results of download and install.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using UpdateManagerCore;
using Xunit;

namespace UpdateManagerUI.Tests
{
    public class UpdateControllerTests
    {
        /// <summary>
        /// 1.10.0 is chosen because comparing as text would put it below 1.9.
        /// </summary>
        private const string Entry = "<update product='P' version='1.10.0' bits='32' installer='ProductSetup.exe' />";

        [Fact]
        public void CheckFindsTheNewerVersionThenDownloadsAndInstallsIt()
        {
            Stand.Server(Entry);
            UpdateController controller = new UpdateController(null);

            Assert.True(controller.CheckForUpdate("P", "1.0", false));
            // UpdateVersion keeps the attribute text as written; it is not the normalised version.
            Assert.Equal("1.10.0", controller.UpdateVersion);
            // Only the 32-bit flag is set, because CheckForUpdate checked only for 32 bits.
            Assert.True(controller.DownloadUpdates(true, false));
            Assert.True(controller.InstallUpdate());
            Assert.True(File.Exists(Stand.InstallerLog));
        }

        [Theory]
        [InlineData("1.9", true)]
        [InlineData("1.10", false)]
        [InlineData("1.11", false)]
        public void VersionsAreComparedAsVersions(string currentVersion, bool expected)
        {
            Stand.Server(Entry);
            Assert.Equal(expected, new UpdateController(null).CheckForUpdate("P", currentVersion, false));
        }

        [Theory]
        [InlineData("CA", "2.1")]
        [InlineData("US", "2.0")]
        [InlineData(null, "2.0")]
        public void AnEntryForACountryAppliesToThatCountryAlone(string countryCode, string expected)
        {
            // For CA both entries match and 2.1 is the newest. For US or null only the entry
            // without a country matches, which gives 2.0.
            Stand.Server("<update product='P' version='2.1' bits='32' country='CA' installer='ProductSetup.exe' />"
                + "<update product='P' version='2.0' bits='32' installer='ProductSetup.exe' />");
            UpdateController controller = new UpdateController(null);

            Assert.True(controller.CheckForUpdateEx("P", "1.0", false, 32, countryCode));
            Assert.Equal(expected, controller.UpdateVersion);
        }

        [Fact]
        public void ForceUpdateFindsAnyEntryOfTheProductAndBitsOnly()
        {
            Stand.Server(Entry);
            UpdateController controller = new UpdateController(null);

            // With force, the equal version still counts. No 64-bit entry exists, and no entry is
            // for Other.
            Assert.True(controller.CheckForUpdateEx("P", "1.10", true, 32, null));
            Assert.False(controller.CheckForUpdateEx("P", "1.10", true, 64, null));
            Assert.False(controller.CheckForUpdateEx("Other", "1.0", true, 32, null));
        }

        [Fact]
        public void AMissingOrUnreadableAnswerThrows()
        {
            Stand.Server(Entry);
            // The body is not XML, so loading it throws XmlException; the controller doesn't catch
            // it.
            File.WriteAllText(Path.Combine(Stand.Folder, "updates.xml"), "not update information");
            Assert.Throws<XmlException>(() => new UpdateController(null).CheckForUpdate("P", "1.0", false));

            Directory.Delete(Stand.Folder, true);
            // Without the folder the file request itself fails, and it surfaces as a WebException.
            Assert.Throws<WebException>(() => new UpdateController(null).CheckForUpdate("P", "1.0", false));
        }

        [Fact]
        public void TheCheckReportsBytesReadAgainstTheTotal()
        {
            Stand.Server(Entry);
            List<long[]> reports = new List<long[]>();
            // Each report is (bytes read so far, ContentLength); reports are made only when the
            // length is known.
            new UpdateController((read, total) => reports.Add(new[] { read, total })).CheckForUpdate("P", "1.0", false);

            long length = new FileInfo(Path.Combine(Stand.Folder, "updates.xml")).Length;
            Assert.NotEmpty(reports);
            // The total is the file's length every time, and the last read count reaches it.
            Assert.All(reports, report => Assert.Equal(length, report[1]));
            Assert.Equal(length, reports[reports.Count - 1][0]);
        }

        [Fact]
        public void AMissingDownloadOrAFailingInstallerAnswersFalse()
        {
            Stand.Server(Entry);
            UpdateController controller = new UpdateController(null);
            controller.CheckForUpdate("P", "1.0", false);

            // No 64-bit update was found, so not all that was asked for arrives.
            Assert.False(controller.DownloadUpdates(true, true));
            // Nothing was downloaded for 64 bits, so no installer is found and the result is
            // false.
            Assert.False(controller.InstallUpdate(64));

            // The stand-in installer fails when it can't record that it ran.
            Directory.CreateDirectory(Stand.InstallerLog);
            // A directory at the log's path makes the installer's append fail, so it exits with a
            // nonzero code. The finally removes it for later tests.
            try
            {
                Assert.False(controller.InstallUpdate(32));
            }
            finally
            {
                Directory.Delete(Stand.InstallerLog);
            }

            // The download path comes from the bits and the file name, so downloading again
            // overwrites the earlier copy with this non-program.
            File.WriteAllText(Path.Combine(Stand.Folder, "ProductSetup.exe"), "not a program");
            Assert.True(controller.DownloadUpdates(true, false));
            // The file can't be started as a program, so the install answers false instead of
            // throwing.
            Assert.False(controller.InstallUpdate(32));
        }
    }
}
