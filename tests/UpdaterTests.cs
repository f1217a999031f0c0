/*
 * Drives Updater.Update against 32-bit and 64-bit entries, both at version 2.0, with Stand.Answer
 * pressing dialog buttons. Each test checks the dialogs offered and the updater's properties. It
 * also checks the lines in the updater's log and in the installer's log.
 */
using System.IO;
using Xunit;

namespace UpdateManagerUI.Tests
{
    public class UpdaterTests
    {
        /// <summary>
        /// Both entries are 2.0, so whether an update is found depends only on the current versions
        /// passed in.
        /// </summary>
        private const string Entries = "<update product='P' version='2.0' bits='32' installer='ProductSetup.exe' />"
            + "<update product='P' version='2.0' bits='64' installer='ProductSetup.exe' />";

        [Fact]
        public void UpToDateShowsTheUpToDateDialog()
        {
            Stand.Server(Entries);
            Updater updater = new Updater();

            // The current version is not older, so the only dialog offers Close. The outcome is
            // also written to the updater's log.
            Assert.Equal(new[] { "Close" }, Stand.Answer(() => updater.Update("P", "Product", "2.0", null, false), "MultiUseButton"));
            Assert.False(updater.IsUpdateAvailable);
            Assert.Contains("No Update found for current version : 2.0", File.ReadAllText(Stand.UpdaterLog));
        }

        [Fact]
        public void AnUpdateIsDownloadedAndInstalled()
        {
            Stand.Server(Entries);
            Updater updater = new Updater();

            // Download leads to a second dialog offering Install, as with CheckForUpdateForm.
            Assert.Equal(new[] { "Download Cancel", "Install Cancel" },
                Stand.Answer(() => updater.Update("P", "Product", "1.0", null, false), "_downloadButton", "_installButton"));
            Assert.StartsWith("An update is available. Update to the latest version 2.0...\n", Stand.Texts[0]);
            Assert.True(updater.IsUpdateAvailable);
            Assert.True(updater.IsUpdateSuccessful);
            // The installer logs its own location, and the 32 in that path is the folder that
            // Download uses for 32-bit installers.
            Assert.Contains(Path.Combine("32", "ProductSetup.exe"), File.ReadAllText(Stand.InstallerLog));
            Assert.Contains("32 bit installation update result : True", File.ReadAllText(Stand.UpdaterLog));
        }

        [Theory]
        [InlineData("MultiUseButton")]
        [InlineData("_downloadButton MultiUseButton")]
        public void CancelEndsTheSequenceThere(string pressed)
        {
            Stand.Server(Entries);
            Updater updater = new Updater();

            string[] buttons = pressed.Split(' ');
            // Each pressed button ends one dialog, so an answer count equal to the button count
            // means no further dialog appeared after Cancel.
            int answered = Stand.Answer(() => updater.Update("P", "Product", "1.0", null, false), buttons).Count;
            Assert.Equal("", updater.ErrorMessage);
            Assert.Equal(buttons.Length, answered);
            Assert.True(updater.IsUpdateAvailable);
            Assert.False(updater.IsUpdateSuccessful);
            // Cancel before Install means the installer never ran; Stand.Server deleted its log
            // beforehand.
            Assert.False(File.Exists(Stand.InstallerLog));
        }

        [Fact]
        public void WithNo32BitUpdateThe64BitOneIsInstalled()
        {
            Stand.Server(Entries);
            Updater updater = new Updater();

            // The 32-bit current version 2.0 is not older than the entry, but the 64-bit 1.5 is.
            // So the 64-bit installer is downloaded into the 64 folder and run, on the 64-bit
            // system that Stand simulates.
            Stand.Answer(() => updater.Update("P", "Product", "Product x64", "2.0", "1.5", null, false), "_downloadButton", "_installButton");
            Assert.True(updater.IsUpdateSuccessful);
            Assert.Contains(Path.Combine("64", "ProductSetup.exe"), File.ReadAllText(Stand.InstallerLog));
            Assert.Contains("64 bit update is available for current version : 1.5", File.ReadAllText(Stand.UpdaterLog));
        }

        [Fact]
        public void AFailedCheckSetsErrorMessageAndShowsNoDialog()
        {
            Stand.Server(Entries);
            Directory.Delete(Stand.Folder, true);
            Updater updater = new Updater();

            // Answer closes any dialog on this thread as unanswered, so an empty list means none
            // was shown. The failure appears only in ErrorMessage, which names the exception type.
            Assert.Empty(Stand.Answer(() => updater.Update("P", "Product", "1.0", null, false)));
            Assert.False(updater.IsUpdateAvailable);
            Assert.Contains("WebException", updater.ErrorMessage);
        }
    }
}
