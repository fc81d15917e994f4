/*
 * A collapsible error-report panel: the top section shows a short message with OK, Cancel and a
 * Details toggle, and a hidden bottom section holds a multiline text box for the full exception
 * text. The constructor records the designed height of the bottom panel and then shrinks the
 * control to the top panel's height. The Details button switches between the two heights and
 * raises Expand with the new state so subscribers can react to the size change. SetErrorText fills
 * both sections from a message and an exception.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace SoapTrace
{
	public class ErrorReportUserControl : System.Windows.Forms.UserControl
	{
		#region Event Handlers
		public delegate void ExpandEventHandler(object sender, ExpandEventArgs e);
		#endregion

		#region Controls
		private System.Windows.Forms.TextBox ErrorDetailsTextBox;
		private System.Windows.Forms.Panel BottomPanel;
		private System.Windows.Forms.Panel Spacer;
		private System.Windows.Forms.Panel TopPanel;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Label ErrorMessageLabel;
		private System.Windows.Forms.Button DetailsButton;
		private System.Windows.Forms.Button Cancel;
		#endregion

		#region Designer
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Member Variables
		private ErrorReportUserControl.ExpandEventHandler mExpand;
		/// <summary>
		/// Designed height of the bottom panel (296), restored each time the details are shown.
		/// </summary>
		private int BottomPanelHeight;
		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Cancel = new System.Windows.Forms.Button();
			this.DetailsButton = new System.Windows.Forms.Button();
			this.ErrorMessageLabel = new System.Windows.Forms.Label();
			this.OKButton = new System.Windows.Forms.Button();
			this.TopPanel = new System.Windows.Forms.Panel();
			this.Spacer = new System.Windows.Forms.Panel();
			this.BottomPanel = new System.Windows.Forms.Panel();
			this.ErrorDetailsTextBox = new System.Windows.Forms.TextBox();
			this.TopPanel.SuspendLayout();
			this.BottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// Cancel
			// 
			this.Cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.Cancel.Location = new System.Drawing.Point(272, 96);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(72, 24);
			this.Cancel.TabIndex = 6;
			this.Cancel.Text = "Cancel";
			// 
			// DetailsButton
			// 
			this.DetailsButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.DetailsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.DetailsButton.Location = new System.Drawing.Point(352, 96);
			this.DetailsButton.Name = "DetailsButton";
			this.DetailsButton.Size = new System.Drawing.Size(80, 24);
			this.DetailsButton.TabIndex = 7;
			this.DetailsButton.Text = "Details >>";
			this.DetailsButton.Click += new System.EventHandler(this.DetailsButtonClick);
			// 
			// ErrorMessageLabel
			// 
			this.ErrorMessageLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.ErrorMessageLabel.Location = new System.Drawing.Point(8, 8);
			this.ErrorMessageLabel.Name = "ErrorMessageLabel";
			this.ErrorMessageLabel.Size = new System.Drawing.Size(428, 88);
			this.ErrorMessageLabel.TabIndex = 0;
			this.ErrorMessageLabel.Text = "Error Message...";
			// 
			// OKButton
			// 
			this.OKButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.OKButton.Location = new System.Drawing.Point(192, 96);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(72, 24);
			this.OKButton.TabIndex = 5;
			this.OKButton.Text = "OK";
			// 
			// TopPanel
			// 
			this.TopPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.TopPanel.Controls.Add(this.DetailsButton);
			this.TopPanel.Controls.Add(this.Cancel);
			this.TopPanel.Controls.Add(this.OKButton);
			this.TopPanel.Controls.Add(this.Spacer);
			this.TopPanel.Controls.Add(this.ErrorMessageLabel);
			this.TopPanel.Location = new System.Drawing.Point(0, 0);
			this.TopPanel.Name = "TopPanel";
			this.TopPanel.Size = new System.Drawing.Size(440, 120);
			this.TopPanel.TabIndex = 0;
			// 
			// Spacer
			// 
			this.Spacer.Location = new System.Drawing.Point(56, 104);
			this.Spacer.Name = "Spacer";
			this.Spacer.Size = new System.Drawing.Size(8, 8);
			this.Spacer.TabIndex = 4;
			this.Spacer.Visible = false;
			// 
			// BottomPanel
			// 
			this.BottomPanel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.BottomPanel.Controls.Add(this.ErrorDetailsTextBox);
			this.BottomPanel.Location = new System.Drawing.Point(0, 120);
			this.BottomPanel.Name = "BottomPanel";
			this.BottomPanel.Size = new System.Drawing.Size(440, 296);
			this.BottomPanel.TabIndex = 4;
			this.BottomPanel.Visible = false;
			// 
			// ErrorDetailsTextBox
			// 
			this.ErrorDetailsTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.ErrorDetailsTextBox.Location = new System.Drawing.Point(0, 4);
			this.ErrorDetailsTextBox.Multiline = true;
			this.ErrorDetailsTextBox.Name = "ErrorDetailsTextBox";
			this.ErrorDetailsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.ErrorDetailsTextBox.Size = new System.Drawing.Size(440, 292);
			this.ErrorDetailsTextBox.TabIndex = 3;
			this.ErrorDetailsTextBox.Text = "Error Details...";
			// 
			// ErrorReportUserControl
			// 
			this.Controls.Add(this.BottomPanel);
			this.Controls.Add(this.TopPanel);
			this.Name = "ErrorReportUserControl";
			this.Size = new System.Drawing.Size(440, 416);
			this.TopPanel.ResumeLayout(false);
			this.BottomPanel.ResumeLayout(false);
			this.BottomPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region Event HAndler Accessors
		public event ErrorReportUserControl.ExpandEventHandler Expand { add { mExpand += value; } remove { mExpand -= value; } }
		#endregion

		public ErrorReportUserControl()
		{
			this.InitializeComponent();
			// Captured before the next line collapses the control, because the all-sides anchor
			// shrinks the bottom panel along with it.
			this.BottomPanelHeight = this.BottomPanel.Height;
			this.Height = this.TopPanel.Height;
		}
		
		public void SetErrorText(string message, Exception e)
		{
			this.ErrorMessage = message;
			// Exception.ToString includes the type, message and stack trace; a null e throws here.
			this.ErrorDetails = e.ToString();
		}

		public string ErrorMessage
		{
			get { return this.ErrorMessageLabel.Text; }
			set { this.ErrorMessageLabel.Text = value; }
		}
		
		public string ErrorDetails
		{
			get { return this.ErrorDetailsTextBox.Text; }
			set { this.ErrorDetailsTextBox.Text = value; }
		}

		protected virtual void OnExpand(bool expanded)
		{
			// Raised only when at least one handler is attached.
			if(mExpand != null) mExpand(this, new ExpandEventArgs(expanded));
		}

		private void DetailsButtonClick(object sender, System.EventArgs e)
		{
			// The expanded state is read from the button caption, so these strings must match the
			// designer text exactly.
			if(this.DetailsButton.Text == "Details >>")
			{
				this.DetailsButton.Text = "Details <<";
				this.BottomPanel.Visible = true;
				// With the designed sizes this is 120 + 296 = 416.
				this.Height = this.TopPanel.Height + this.BottomPanelHeight;
				// Set after resizing the control, since the anchored panel may not have regained
				// its full height.
				this.BottomPanel.Height = this.BottomPanelHeight;
				this.OnExpand(true);
			}
			else
			{
				this.DetailsButton.Text = "Details >>";
				this.BottomPanel.Visible = false;
				this.Height = this.TopPanel.Height;
				this.OnExpand(false);
			}
		}
	}
}
