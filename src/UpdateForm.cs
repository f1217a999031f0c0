/*
 * A passive dialog that the caller sets up through its properties before showing it. The designer
 * gives the Download and Install buttons a DialogResult of OK and the multi-use button Cancel, so
 * ShowDialog returns the choice without any code in the click handlers. SignalClose lets another
 * thread close the form through Invoke.
 */
using System;
using System.Windows.Forms;

namespace UpdateManagerUI 
{
    public partial class UpdateForm : Form 
    {
        #region Constructor.

        public UpdateForm(string productTitle) 
        {
            InitializeComponent();

            if (string.IsNullOrEmpty(productTitle)) 
            {
                throw new ArgumentNullException("productTitle");
            }
            
            // Appended to the label's designer text rather than replacing it.
            _actionLabel.Text += productTitle + Properties.Resources.TripleDotText;
        }

        #endregion

        #region Properties.

        /// <summary>
        /// Setting this replaces the whole label, including the product title added by the
        /// constructor.
        /// </summary>
        public string ActionLabelText
        {
            get { return _actionLabel.Text; }
            // Writes the plain-text Text property, and null becomes an empty string.
            set { _actionLabel.Text = (value != null) ? value : string.Empty; }
        }

        /// <summary>
        /// These properties read and write the control state directly, so they have to be used on
        /// the thread that owns the form.
        /// </summary>
        public bool IsDownloadVisible
        {
            get { return _downloadButton.Visible; }
            set { _downloadButton.Visible = value; }
        }

        public bool IsInstallVisible
        {
            get { return _installButton.Visible; }
            set { _installButton.Visible = value; }
        }

        public bool IsMultiUseButtonEnabled
        {
            get { return MultiUseButton.Enabled; }
            set { MultiUseButton.Enabled = value; }
        }

        public bool IsMultiUseButtonVisible
        {
            get { return MultiUseButton.Visible; }
            set { MultiUseButton.Visible = value; }
        }

        public bool IsProgressBarVisible
        {
            get { return _progressBar.Visible; }
            set { _progressBar.Visible = value; }
        }
        
        public string MultiUseButtonText
        {
            get { return MultiUseButton.Text; }
            set { MultiUseButton.Text = (value != null) ? value : string.Empty; }
        }

        #endregion

        #region SignalClose method.

        /// <summary>
        /// Closing a modal form ends its ShowDialog call, which lets the thread that showed it
        /// leave its using block.
        /// </summary>
        public void SignalClose() 
        {
            this.Close();
        }

        #endregion

        #region Download button event.

        /// <summary>
        /// The button's DialogResult of OK already closes the dialog, and this handler adds nothing
        /// to that.
        /// </summary>
        private void DownloadButtonClick(object sender, EventArgs eventArgs) 
        {        
        }

        #endregion

        #region Install button event.

        private void InstallButtonClick(object sender, EventArgs eventArgs) 
        {
        }

        #endregion
    }
}
