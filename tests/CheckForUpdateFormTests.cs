/*
 * Opens CheckForUpdateForm against the update information that Stand.Server writes, and lets
 * Stand.Answer press its buttons. Each test checks which buttons every dialog offered, the label
 * text and the form's result. It also checks whether the installer wrote its log.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace UpdateManagerUI.Tests
{
    public class CheckForUpdateFormTests
    {
        private const string Entry = "<update product='P' version='2.0' bits='32' installer='ProductSetup.exe' />";

        [Fact]
        public void AnUpdateIsDownloadedAndInstalledFromTheDialog()
        {
            Stand.Server(Entry);
            using (CheckForUpdateForm form = new CheckForUpdateForm("P", "Product", "1.0"))
            {
                DialogResult result = DialogResult.None;
                // Pressing Download on the first dialog has to lead to a second dialog that offers
                // Install. Pressing Install there runs the installer.
                Assert.Equal(new[] { "Download Cancel", "Install Cancel" },
                    Stand.Answer(() => result = form.ShowDialog(), "_downloadButton", "_installButton"));
                // Texts[0] is the action label of the first dialog, which names the version from
                // the entry.
                Assert.StartsWith("An update is available. Update to the latest version 2.0...\n", Stand.Texts[0]);
                Assert.Equal(DialogResult.OK, result);
                Assert.True(form.UpdateAvailable);
                // The installer appends to this log only when it runs, and Stand.Server deleted
                // the log beforehand.
                Assert.True(File.Exists(Stand.InstallerLog));
            }
        }

        [Fact]
        public void UpToDateOffersCloseAlone()
        {
            Stand.Server(Entry);
            using (CheckForUpdateForm form = new CheckForUpdateForm("P", "Product", "2.0"))
            {
                // The current 2.0 equals the entry's 2.0, so no update is found and only Close is
                // offered.
                Assert.Equal(new[] { "Close" }, Stand.Answer(() => form.ShowDialog(), "_cancelButton"));
                Assert.False(form.UpdateAvailable);
            }
        }

        [Fact]
        public void AFailedCheckIsShownAndNotTakenForUpToDate()
        {
            Stand.Server(Entry);
            // With the folder gone, updates.xml can't be read, and the dialog has to report the
            // failure rather than claim the product is up to date.
            Directory.Delete(Stand.Folder, true);
            using (CheckForUpdateForm form = new CheckForUpdateForm("P", "Product", "1.0"))
            {
                Assert.Equal(new[] { "Close" }, Stand.Answer(() => form.ShowDialog(), "_cancelButton"));
                Assert.False(form.UpdateAvailable);
                Assert.Contains("updates.xml", Stand.Texts[0]);
            }
        }
    }
}
