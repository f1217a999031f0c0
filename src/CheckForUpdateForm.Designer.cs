using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace UpdateManagerUI 
{
    partial class CheckForUpdateForm : Form 
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _downloadButton;
        private System.Windows.Forms.Button _installButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label _headingLabel;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ProgressBar _progressBar;
        private System.Windows.Forms.RichTextBox _actionLabel;
        private Panel panel2;
        private BackgroundWorker UpdateBackgroundWorker;

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing) 
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckForUpdateForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this._installButton = new System.Windows.Forms.Button();
            this._downloadButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._headingLabel = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this._actionLabel = new System.Windows.Forms.RichTextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.UpdateBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.Controls.Add(this._installButton);
            this.panel1.Controls.Add(this._downloadButton);
            this.panel1.Controls.Add(this._cancelButton);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // _installButton
            // 
            resources.ApplyResources(this._installButton, "_installButton");
            this._installButton.BackgroundImage = global::UpdateManagerUI.Properties.Resources.SmallBlueBlankButton;
            this._installButton.FlatAppearance.BorderSize = 0;
            this._installButton.Name = "_installButton";
            this._installButton.UseVisualStyleBackColor = false;
            this._installButton.Click += new System.EventHandler(this.InstallButtonClick);
            // 
            // _downloadButton
            // 
            resources.ApplyResources(this._downloadButton, "_downloadButton");
            this._downloadButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this._downloadButton.BackgroundImage = global::UpdateManagerUI.Properties.Resources.SmallBlueBlankButton;
            this._downloadButton.FlatAppearance.BorderSize = 0;
            this._downloadButton.Name = "_downloadButton";
            this._downloadButton.UseVisualStyleBackColor = false;
            this._downloadButton.Click += new System.EventHandler(this.DownloadButtonClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.BackColor = System.Drawing.Color.WhiteSmoke;
            this._cancelButton.BackgroundImage = global::UpdateManagerUI.Properties.Resources.BlankButton;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatAppearance.BorderSize = 0;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = false;
            // 
            // _headingLabel
            // 
            resources.ApplyResources(this._headingLabel, "_headingLabel");
            this._headingLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(255)))));
            this._headingLabel.Name = "_headingLabel";
            // 
            // _progressBar
            // 
            this._progressBar.BackColor = System.Drawing.Color.White;
            this._progressBar.ForeColor = System.Drawing.SystemColors.GradientActiveCaption;
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Name = "_progressBar";
            // 
            // _actionLabel
            // 
            this._actionLabel.BackColor = System.Drawing.Color.White;
            this._actionLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._actionLabel.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this._actionLabel, "_actionLabel");
            this._actionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._actionLabel.Name = "_actionLabel";
            this._actionLabel.ReadOnly = true;
            this._actionLabel.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Gray;
            this.panel2.Controls.Add(this._progressBar);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // UpdateBackgroundWorker
            // 
            this.UpdateBackgroundWorker.WorkerReportsProgress = true;
            this.UpdateBackgroundWorker.WorkerSupportsCancellation = true;
            this.UpdateBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.UpdateBackgroundWorker_DoWork);
            this.UpdateBackgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.UpdateBackgroundWorker_ProgressChanged);
            this.UpdateBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.UpdateBackgroundWorker_RunWorkerCompleted);
            // 
            // CheckForUpdateForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this._actionLabel);
            this.Controls.Add(this._headingLabel);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckForUpdateForm";
            this.TopMost = true;
            this.Activated += new System.EventHandler(this.CheckForUpdateForm_Activated);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
