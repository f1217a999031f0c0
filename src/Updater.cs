/*
 * Runs the whole update flow with UpdateForm dialogs. It first checks for a 32-bit update and, if
 * none is found on a 64-bit machine, for a 64-bit one. It then asks the user to download and later
 * to install. While the controller checks or downloads, a progress dialog runs on a second thread,
 * and CloseProgressForm closes it through the shared _progressForm field. The confirmation dialogs
 * are modal on the calling thread. Exceptions are stored in ErrorMessage instead of being
 * rethrown, and an exception during the check ends the flow with no dialog.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using UpdateManagerCore;

using Microsoft.Win32;

namespace UpdateManagerUI 
{
    public class Updater 
    {
        private string _errorMessage = string.Empty;
        private UpdateController _controller;
        private bool _isUpdateAvailable;
        private bool _isUpdateSuccessful;
        private UpdateForm _progressForm;
        private string _productTitle;
        /// <summary>
        /// Passed to the controller to choose between the 32-bit and the 64-bit update.
        /// </summary>
        private const int _bit32 = 32;
        private const int _bit64 = 64;
        /// <summary>
        /// Checked by Is64Bit, where the presence of this key under HKEY_LOCAL_MACHINE is taken to
        /// mean a 64-bit Windows.
        /// </summary>
        private const string Windows64bitKey = @"Software\Wow6432Node\Microsoft";
        public string ErrorMessage 
        { 
            get { return _errorMessage; }
        }

        public bool IsUpdateAvailable 
        {
            get { return _isUpdateAvailable; }
        }

        public bool IsUpdateSuccessful 
        {
            get { return _isUpdateSuccessful; }
            set { _isUpdateSuccessful = value; }
        }

        /// <summary>
        /// Uses the same title and version for both the 32-bit and the 64-bit check.
        /// </summary>
        public void Update(string productID, string productTitle, string currentVersion, string countryCode, bool forceUpdate)
        {
            Update(productID, productTitle, productTitle, currentVersion, currentVersion, countryCode, forceUpdate);
        }

        public void Update(string productID, string productTitle, string productTitle64, string currentVersion, string current64Version, string countryCode, bool forceUpdate)
        {
            // Set before the progress thread starts, because ShowCheckingProgressForm reads it on
            // that thread.
            _productTitle = productTitle;
            Thread progressThread = null;
            bool isUpdate32Available = false;
            bool isUpdate64Available = false;
            bool success = false;
            bool error = false;
            try
            {
                // Check for Update and display Checking status window.
                progressThread = new Thread(ShowCheckingProgressForm);
                // The progress dialog runs on its own thread because ShowDialog blocks until the
                // form closes. The dialog is closed in finally once the check ends.
                progressThread.Start();

                // No progress callback is given, so download progress is not shown here, and the
                // progress form shows a marquee bar.
                _controller = new UpdateController(null);
                // The 64-bit check runs only when there is no 32-bit update, so at most one of the
                // two flags is true. For example, with no 32-bit update and a 64-bit one found,
                // the title becomes productTitle64 and the 64-bit update is downloaded and
                // installed.
                isUpdate32Available   = _controller.CheckForUpdateEx(productID, currentVersion, forceUpdate, _bit32, countryCode);
                if (!isUpdate32Available)
                {
                    if ( Is64Bit() )
                    {
                        isUpdate64Available = _controller.CheckForUpdateEx(productID, current64Version, forceUpdate, _bit64, countryCode);
                        if ( isUpdate64Available )
                        {
                            // Changes the title for the later dialogs only, since the checking
                            // form was already built with the old title.
                            _productTitle = productTitle64;
                            Quatalor.Common.QuatalorLogger.LogMessage("64 bit update is available for current version : " + current64Version);
                        }
                    }
                }
                _isUpdateAvailable = isUpdate32Available || isUpdate64Available;
            }
            catch ( Exception e )
            {
                error = true;
                _errorMessage = e.ToString();
            }
            finally
            {
                if (progressThread != null) 
                {
                    CloseProgressForm(progressThread);
                }
            }

            // An exception during the check ends the flow here with no dialog, leaving the caller
            // to read ErrorMessage.
            if (error)
            {
                return;
            }
            
            if (_isUpdateAvailable)
            {
                // Returns true only when the Download button closes the dialog, since its
                // DialogResult is OK.
                bool showUpdate = ShowUpdate(_productTitle,_controller.UpdateVersion);
                if (showUpdate)
                {
                    // Download Update and display Downloading status window.
                    try
                    {
                        progressThread = new Thread(ShowDownloadingProgressForm);
                        progressThread.Start();

                        // Both flags are passed, so the controller learns which of the two builds
                        // to fetch.
                        success = _controller.DownloadUpdates(isUpdate32Available, isUpdate64Available);
                        Quatalor.Common.QuatalorLogger.LogMessage("Download started for : " + _controller.UpdateVersion);
                    }
                    catch (Exception e)
                    {
                        error = true;
                        _errorMessage = e.ToString();
                    }
                    finally
                    {
                        if (progressThread != null)
                        {
                            CloseProgressForm(progressThread);
                        }
                    }

                    // A failed or thrown download shows nothing more, and ErrorMessage holds the
                    // exception if there was one.
                    if (success)
                    {
                        // Returns true only when the Install button closes the dialog.
                        bool update = ShowInstallForm(_productTitle);
                        Quatalor.Common.QuatalorLogger.LogMessage(_controller.UpdateVersion + " : downloaded successfully, ready for installation");
                        if (update)
                        {
                            // The 32-bit branch comes first, but only one flag can be true, so the
                            // order never decides between them.
                            if (isUpdate32Available)
                            {
                                _isUpdateSuccessful = _controller.InstallUpdate(_bit32);
                                Quatalor.Common.QuatalorLogger.LogMessage("32 bit installation update result : " + _isUpdateSuccessful.ToString());
                            }
                            else if (isUpdate64Available)
                            {
                                _isUpdateSuccessful = _controller.InstallUpdate(_bit64);
                                Quatalor.Common.QuatalorLogger.LogMessage("64 bit installation update result : " + _isUpdateSuccessful.ToString());
                            }
                        }
                    }
                }
            }
            else
            {
                // Display: Product is up-to-date message.
                ShowNoUpdateForm(_productTitle);
                Quatalor.Common.QuatalorLogger.LogMessage("No Update found for current version : " + currentVersion);
            }
        }

        private bool Is64Bit()
        {
            using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(Windows64bitKey))
            {
                return regkey != null;
            }
        }

        /// <summary>
        /// Closes the progress form through SignalClose on its own thread, once its window exists,
        /// and waits for that thread to dispose of it and end.
        /// </summary>
        private void CloseProgressForm(Thread progressThread)
        {
            // Invoke needs a window handle, so this waits until the new form has one. During the
            // download phase the field still holds the disposed checking form, which has no
            // handle, so the loop also waits until the new form replaces it. It stops early if the
            // thread has already ended.
            while (progressThread.IsAlive && (_progressForm == null || !_progressForm.IsHandleCreated))
            {
                Thread.Sleep(10);
            }
            try
            {
                // Invoke runs SignalClose on the progress thread, because a form is closed on the
                // thread that created it.
                _progressForm.Invoke(new MethodInvoker(_progressForm.SignalClose));
            }
            catch (InvalidOperationException)
            {
                // The form was closed by hand first, and is disposed.
            }
            // Waits until the progress thread has disposed of the form and ended, so the next
            // dialog does not overlap it.
            progressThread.Join();
        }

        private void ShowCheckingProgressForm() 
        {
            // Stores the form in the field so CloseProgressForm can reach it from the other
            // thread, and the form is disposed when ShowDialog returns.
            using (_progressForm = new UpdateForm(this._productTitle))
            {
                _progressForm.IsMultiUseButtonVisible = false;            
                // Runs a message loop on this thread until SignalClose or the user closes the
                // form.
                _progressForm.ShowDialog();
            }
        }

        private void ShowDownloadingProgressForm() 
        {
            using (_progressForm = new UpdateForm(this._productTitle))
            {
                // Reads UpdateVersion, which the check on the calling thread has already filled
                // in.
                _progressForm.ActionLabelText = Properties.Resources.DownloadingStatusPart1 + _controller.UpdateVersion + Properties.Resources.DownloadingStatusPart2;
                _progressForm.IsDownloadVisible = false;
                _progressForm.IsMultiUseButtonVisible = false; 
                _progressForm.ShowDialog();
            }
        }

        private bool ShowInstallForm(string productTitle) 
        {
            using (UpdateForm form = new UpdateForm(productTitle)) 
            {
                form.ActionLabelText = Properties.Resources.DownloadCompleteText;
                form.MultiUseButtonText = Properties.Resources.CancelButtonText;
                form.IsMultiUseButtonEnabled = true;
                form.IsMultiUseButtonVisible = true;   // Show Cancel button.
                form.IsDownloadVisible = false;
                form.IsProgressBarVisible = false;
                form.IsInstallVisible = true;          // Show Install button.
                DialogResult result = form.ShowDialog();            
                // OK comes only from the Install button, and the Cancel button or closing the
                // window gives Cancel.
                return result == DialogResult.OK;
            }
        }

        private bool ShowUpdate(string productTitle, string updateVersion) 
        {
            using (UpdateForm form = new UpdateForm(productTitle)) 
            {
                form.ActionLabelText = Properties.Resources.UpdateAvailableTextPart1 + updateVersion + Properties.Resources.UpdateAvailableTextPart2;
                form.MultiUseButtonText = Properties.Resources.CancelButtonText;
                form.IsMultiUseButtonEnabled = true;
                form.IsMultiUseButtonVisible = true;   // Show Cancel button.
                form.IsDownloadVisible = true;         // Show Download button.
                form.IsProgressBarVisible = false;
                DialogResult result = form.ShowDialog();            
                return result == DialogResult.OK;
            }
        }

        private void ShowNoUpdateForm(string productTitle) 
        {
            using (UpdateForm form = new UpdateForm(productTitle)) 
            {
                form.ActionLabelText = Properties.Resources.ProductUpToDateText;
                form.MultiUseButtonText = Properties.Resources.CloseButtonText;
                form.IsMultiUseButtonVisible = true;
                form.IsMultiUseButtonEnabled = true;
                form.IsProgressBarVisible = false;
                // The result is ignored, since the dialog only tells the user that no update was
                // found.
                form.ShowDialog();            
            }
        }
    }
}
