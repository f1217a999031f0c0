/*
 * Checks for an update on a background worker the first time the dialog is activated, then lets
 * the user download and install it. The constructor checks its arguments and builds the controller
 * with ProgressCallback. Activated starts the worker once, and DoWork stores the result of
 * CheckForUpdate in _updateAvailable. RunWorkerCompleted reads it on the UI thread to set the
 * message and buttons. The download then runs on the UI thread from the Download button, and
 * Install closes the dialog with OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace UpdateManagerUI 
{
    public partial class CheckForUpdateForm : Form 
    {
        #region Constructor.

        private UpdateManagerCore.UpdateController _updateController;
        private string _productTitle;
        private string _productID;
        private string _currentVersion;
        /// <summary>
        /// Written by DoWork on the worker thread and read only after the worker completes, in
        /// RunWorkerCompleted and DownloadButtonClick.
        /// </summary>
        private bool _updateAvailable;
        /// <summary>
        /// Passed to CheckForUpdate when the worker runs, so the setter only has an effect if it is
        /// called before the form is first activated.
        /// </summary>
        private bool _forceUpdateFound;

        /// <summary>
        /// Activated fires each time the window regains focus, and RunWorkerAsync throws while the
        /// worker is busy, so this flag limits the check to one run.
        /// </summary>
        private bool _firstTime = true;

        public CheckForUpdateForm(string productID, string productTitle, string currentVersion) 
        {
            InitializeComponent();
        
            // An empty string is rejected as well as null, and both raise ArgumentNullException.
            if (string.IsNullOrEmpty(productID)) 
            {
                throw new ArgumentNullException("productID");
            }
            if (string.IsNullOrEmpty(productTitle)) 
            {
                throw new ArgumentNullException("productTitle");
            } 
            if (string.IsNullOrEmpty(currentVersion)) 
            {
                throw new ArgumentNullException("currentVersion");
            }

            _productID = productID;
            _productTitle = productTitle;
            _currentVersion = currentVersion;
            _forceUpdateFound = false;
            _updateAvailable = false;

            // Download progress from the controller comes back through ProgressCallback, which
            // forwards it to the worker's ProgressChanged event.
            _updateController = new UpdateManagerCore.UpdateController(ProgressCallback);

            // Title 
            _actionLabel.Text += productTitle + Properties.Resources.TripleDotText;
        }

        #endregion

        #region Properties.

        /// <summary>
        /// Stays false until the background check has finished.
        /// </summary>
        public bool UpdateAvailable 
        {
            get { return _updateAvailable; }
        }

        public bool ForceUpdateFound 
        {
            get { return _forceUpdateFound; }
            set { _forceUpdateFound = value; }
        }

        #endregion

        #region CheckForUpdateForm_Activated event.

        private void CheckForUpdateForm_Activated(object sender, EventArgs e) 
        {
            if (_firstTime) 
            {
                // Paints the window before the check starts, so the dialog is drawn while the
                // worker runs.
                Update();
                Refresh();
                UpdateBackgroundWorker.RunWorkerAsync();
                _firstTime = false;
            }
        }

        #endregion 

        #region Download button event.

        /// <summary>
        /// The download is a blocking call on the UI thread, so the dialog does not respond to
        /// input until it returns.
        /// </summary>
        private void DownloadButtonClick(object sender, EventArgs eventArgs) 
        {        
            _downloadButton.Enabled = false;
            _actionLabel.Text = Properties.Resources.DownloadingStatusPart1 + _updateController.UpdateVersion + Properties.Resources.DownloadingStatusPart2;
            // Repaints now so the downloading message shows before the blocking call.
            Update();

            // Passes the check result as the first flag and false as the second.
            bool downloadSuccessful = _updateController.DownloadUpdates(_updateAvailable, false);
            if (downloadSuccessful)
            {          
                _actionLabel.Text = Properties.Resources.DownloadCompleteText;
                _downloadButton.Visible = false;
                _installButton.Visible = true;
            }
            else  
            {
                // Both buttons are hidden on failure, so only the cancel button is left to close
                // the dialog.
                _actionLabel.Text = Properties.Resources.DownloadFailureText;
                _downloadButton.Visible = false;
                _installButton.Visible = false;
            }

            Update();
        }

        #endregion

        #region Install button event.

        private void InstallButtonClick(object sender, EventArgs eventArgs) 
        {
            _updateController.InstallUpdate();
            // An OK result tells the code that opened the dialog that the install was started.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion

        #region Download progress event.

        private void ProgressCallback(long bytesRead, long totalBytes) 
        {
            // Turns bytes into a whole percentage, for example 512 of 2048 bytes gives 51200 /
            // 2048 = 25.
            int progressPercentage = Convert.ToInt32((bytesRead * 100) / totalBytes);
            UpdateBackgroundWorker.ReportProgress(progressPercentage);
        }

        #endregion

        #region UpdateBackgroundWorker DoWork event.

        private void UpdateBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Moves the bar to 10 so the user sees movement, because the check itself reports
            // nothing more.
            UpdateBackgroundWorker.ReportProgress(10);            
            _updateAvailable = _updateController.CheckForUpdate(_productID, _currentVersion, _forceUpdateFound);
        }

        #endregion

        #region UpdateBackgroundWorker ProgressChanged event.

        private void UpdateBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressChanged is raised on the thread that started the worker, here the UI thread,
            // so the bar is set directly.
            _progressBar.Value = e.ProgressPercentage;
            _progressBar.Update();
        }

        #endregion

        #region UpdateBackgroundWorker RunWorkerCompleted event.

        private void UpdateBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_updateAvailable)
            {
                _actionLabel.Text = Properties.Resources.UpdateAvailableTextPart1 + _updateController.UpdateVersion + Properties.Resources.UpdateAvailableTextPart2;
                
                _downloadButton.Visible = true;
                _cancelButton.Text = Properties.Resources.CancelButtonText;
                _cancelButton.Enabled = true;
            }              
            else
            {
                // If DoWork threw, the exception is in e.Error and _updateAvailable is still
                // false, so the exception's message is shown instead of the up-to-date text.
                _actionLabel.Text = (e.Error != null) ? e.Error.Message : Properties.Resources.ProductUpToDateText;
                _cancelButton.Text = Properties.Resources.CloseButtonText;
                _cancelButton.Enabled = true;
            }
        }

        #endregion 
    }
}
