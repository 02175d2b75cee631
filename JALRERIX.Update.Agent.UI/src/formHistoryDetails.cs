/*
 * Shows the details of one release item in a fixed-layout dialog centred on its parent. Setting
 * ReleaseItem stores the item and at once refills the labels from it, replacing the designer
 * placeholder texts. The link label shows ReleaseHelp as its text, while a click opens
 * ReleaseHelpLink, and Close simply closes the form.
 */
using System;
using System.Windows.Forms;

using JALRERIX.Update.Agent.Common;

namespace JALRERIX.Update.Agent.UI
{
    public class formHistoryDetails : Form
    {
        #region - Private/Protected/Public Properties & Variables -

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label labelReleaseNameVersion;
        private System.Windows.Forms.Label labelReleaseStatusDate;
        private System.Windows.Forms.Label labelReleaseSize;
        private System.Windows.Forms.Label labelAdditionalInfo;
        private System.Windows.Forms.LinkLabel linklabelReleaseNotes;
        private System.Windows.Forms.Label labelErrorText;
        private System.Windows.Forms.Label labelSeparator1;
        private System.Windows.Forms.Label labelReleaseStatus;
        private System.Windows.Forms.Label labelReleaseStatusValue;
        private BM_ReleaseItem _releaseItem;

        #endregion


        #region - Initialize/Dispose Code -

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Initializes components added in the Visual Studio Designer.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelReleaseNameVersion = new System.Windows.Forms.Label();
            this.labelReleaseStatusDate = new System.Windows.Forms.Label();
            this.labelReleaseSize = new System.Windows.Forms.Label();
            this.labelAdditionalInfo = new System.Windows.Forms.Label();
            this.linklabelReleaseNotes = new System.Windows.Forms.LinkLabel();
            this.labelErrorText = new System.Windows.Forms.Label();
            this.labelSeparator1 = new System.Windows.Forms.Label();
            this.labelReleaseStatus = new System.Windows.Forms.Label();
            this.labelReleaseStatusValue = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // buttonClose
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right) ));
            this.buttonClose.Location = new System.Drawing.Point(351, 222);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);

            // labelReleaseNameVersion
            this.labelReleaseNameVersion.AutoSize = true;
            this.labelReleaseNameVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelReleaseNameVersion.Location = new System.Drawing.Point(10, 10);
            this.labelReleaseNameVersion.Name = "labelReleaseNameVersion";
            this.labelReleaseNameVersion.Size = new System.Drawing.Size(89, 13);
            this.labelReleaseNameVersion.TabIndex = 1;
            this.labelReleaseNameVersion.Text = "Release Name";

            // labelReleaseStatusDate
            this.labelReleaseStatusDate.AutoSize = true;
            this.labelReleaseStatusDate.Location = new System.Drawing.Point(10, 30);
            this.labelReleaseStatusDate.Name = "labelReleaseStatusDate";
            this.labelReleaseStatusDate.Size = new System.Drawing.Size(33, 13);
            this.labelReleaseStatusDate.TabIndex = 2;
            this.labelReleaseStatusDate.Text = "Date:";

            // labelReleaseSize
            this.labelReleaseSize.AutoSize = true;
            this.labelReleaseSize.Location = new System.Drawing.Point(10, 70);
            this.labelReleaseSize.Name = "labelReleaseSize";
            this.labelReleaseSize.Size = new System.Drawing.Size(30, 13);
            this.labelReleaseSize.TabIndex = 4;
            this.labelReleaseSize.Text = "Size:";

            // labelAdditionalInfo
            this.labelAdditionalInfo.AutoSize = true;
            this.labelAdditionalInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAdditionalInfo.Location = new System.Drawing.Point(10, 116);
            this.labelAdditionalInfo.Name = "labelAdditionalInfo";
            this.labelAdditionalInfo.Size = new System.Drawing.Size(134, 13);
            this.labelAdditionalInfo.TabIndex = 5;
            this.labelAdditionalInfo.Text = "Additional Information:";

            // linklabelReleaseNotes
            this.linklabelReleaseNotes.AutoSize = true;
            this.linklabelReleaseNotes.Location = new System.Drawing.Point(10, 90);
            this.linklabelReleaseNotes.Name = "linklabelReleaseNotes";
            this.linklabelReleaseNotes.Size = new System.Drawing.Size(77, 13);
            this.linklabelReleaseNotes.TabIndex = 6;
            this.linklabelReleaseNotes.TabStop = true;
            this.linklabelReleaseNotes.Text = "Release Notes";
            this.linklabelReleaseNotes.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnklblReleaseNotes_LinkClicked);

            // labelErrorText
            this.labelErrorText.Anchor = (((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right) )));
            this.labelErrorText.Location = new System.Drawing.Point(10, 142);
            this.labelErrorText.Name = "labelErrorText";
            this.labelErrorText.Size = new System.Drawing.Size(414, 71);
            this.labelErrorText.TabIndex = 7;
            this.labelErrorText.Text = "In this box we will enter any additional error text\r\nLine2\r\nLine3\r\nLine4\r\nLine5"; 

            // labelSeparator1
            this.labelSeparator1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSeparator1.Location = new System.Drawing.Point(12, 131);
            this.labelSeparator1.Name = "labelSeparator1";
            this.labelSeparator1.Size = new System.Drawing.Size(414, 2);
            this.labelSeparator1.TabIndex = 10;
            this.labelSeparator1.Text = "label3";

            // labelReleaseStatus
            this.labelReleaseStatus.AutoSize = true;
            this.labelReleaseStatus.Location = new System.Drawing.Point(10, 50);
            this.labelReleaseStatus.Name = "labelReleaseStatus";
            this.labelReleaseStatus.Size = new System.Drawing.Size(40, 13);
            this.labelReleaseStatus.TabIndex = 11;
            this.labelReleaseStatus.Text = "Status:";

            // labelReleaseStatusValue
            this.labelReleaseStatusValue.AutoSize = true;
            this.labelReleaseStatusValue.ForeColor = System.Drawing.Color.Red;
            this.labelReleaseStatusValue.Location = new System.Drawing.Point(49, 50);
            this.labelReleaseStatusValue.Name = "labelReleaseStatusValue";
            this.labelReleaseStatusValue.Size = new System.Drawing.Size(35, 13);
            this.labelReleaseStatusValue.TabIndex = 12;
            this.labelReleaseStatusValue.Text = "Failed";


            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(434, 251);
            this.Controls.Add(this.labelReleaseStatusValue);
            this.Controls.Add(this.labelReleaseStatus);
            this.Controls.Add(this.labelSeparator1);
            this.Controls.Add(this.labelErrorText);
            this.Controls.Add(this.linklabelReleaseNotes);
            this.Controls.Add(this.labelAdditionalInfo);
            this.Controls.Add(this.labelReleaseSize);
            this.Controls.Add(this.labelReleaseStatusDate);
            this.Controls.Add(this.labelReleaseNameVersion);
            this.Controls.Add(this.buttonClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formHistoryDetails";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Release History";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion


        #region - Constructor/Destructors -

        /// <summary>
        /// Default Constructor
        /// </summary>
        public formHistoryDetails() : base()
        {
            // This must run before ReleaseItem is set, because FillForm builds on the prefix texts
            // the designer sets here.
            InitializeComponent();
        }

        #endregion


        #region - Private/Protected Form Handling Code -

        /// <summary>
        /// Release item to display.
        /// </summary>
        public BM_ReleaseItem ReleaseItem
        {
            get { return _releaseItem; }
            // Every assignment refills the form at once, and a null item makes FillForm throw on
            // its first property read.
            set { _releaseItem = value; FillForm(); }
        }

        private void FillForm()
        {
            labelReleaseNameVersion.Text = String.Format("{0} - {1}", _releaseItem.ReleaseName, _releaseItem.ReleaseVersion);
            // The label's current text is kept as a prefix, so "Date:" becomes "Date: " plus the
            // formatted date, and a second fill would append again.
            labelReleaseStatusDate.Text = String.Format("{0} {1}", labelReleaseStatusDate.Text, _releaseItem.ReleaseStatusDate_AsLongDateShortTime);
            labelReleaseSize.Text = String.Format("{0} {1}", labelReleaseSize.Text, _releaseItem.ReleaseDownloadSize_GetAsString);
            linklabelReleaseNotes.Text = _releaseItem.ReleaseHelp;
            // The enum name replaces the "Failed" placeholder, but the red colour stays for every
            // status.
            labelReleaseStatusValue.Text = _releaseItem.ReleaseStatus_GetAsEnum.ToString();
            labelErrorText.Text = _releaseItem.ReleaseErrorText;
        }

        // EventHandler for Close button
        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        // EventHandler for Release Notes link
        private void lnklblReleaseNotes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Process.Start hands ReleaseHelpLink to the shell, which opens it with its default
            // handler.
            System.Diagnostics.Process.Start(_releaseItem.ReleaseHelpLink);
        }

        #endregion
    }

}
