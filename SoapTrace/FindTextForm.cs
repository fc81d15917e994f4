/*
 * A small find dialog that collects search text and a match-case flag and hands them to FindNext
 * subscribers on each Find Next click or Enter press; it does no searching itself. Find Next is
 * disabled while the text box is empty, kept in step by the TextChanged handler and the FindText
 * setter. Escape or Cancel closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SoapTrace
{
	public class FindTextForm : System.Windows.Forms.Form
	{
		#region Handlers
		public delegate void FindNextEventHandler(object sender, FindNextEventArgs e);
		#endregion

		#region Events
		/// <summary>
		/// Private backing event; the public FindNext accessors forward to it so only this form can
		/// raise it.
		/// </summary>
		private event FindNextEventHandler FindNextEvent; // auto event
		#endregion

		#region Controls
		private System.Windows.Forms.Label FindWhatLabel;
		private System.Windows.Forms.TextBox TextToFindTextBox;
		private System.Windows.Forms.Button FindNextButton;
		private System.Windows.Forms.CheckBox MatchCaseCheckBox;
		private System.Windows.Forms.Button CancelFindButton;
		#endregion

		#region Designer
		private System.ComponentModel.IContainer components = null;
		#endregion

		public FindTextForm()
		{
			this.InitializeComponent();
		}

		#region Accessor Event Handlers
		public event FindNextEventHandler FindNext { add { this.FindNextEvent += value; } remove { this.FindNextEvent -= value; } }
		#endregion

		#region Properties
		public bool CaseSensitive
		{
			[System.Diagnostics.DebuggerStepThrough()] 
			get { return this.MatchCaseCheckBox.Checked; }
			
			[System.Diagnostics.DebuggerStepThrough()] 
			set { this.MatchCaseCheckBox.Checked = value; }
		}
		#endregion

		#region Properties
		public string FindText
		{
			[System.Diagnostics.DebuggerStepThrough()] 
			get { return this.TextToFindTextBox.Text; }
			
			set
			{
				this.TextToFindTextBox.Text = value;
				// A null value throws here; the TextChanged handler also runs on the assignment
				// above and sets the button state.
				if(value.Length == 0)
				{
					this.FindNextButton.Enabled = false;
				}
				// Keyboard focus goes to the text box after each assignment.
				this.TextToFindTextBox.Focus();

			}
		}
		#endregion

		#region Event Handling Methods
		protected virtual void OnFindNext()
		{
			if(this.FindNextEvent != null)
			{
				// Sends the text and match-case state as they are at the moment of the click.
				this.FindNextEvent(this,new FindNextEventArgs(this.TextToFindTextBox.Text,this.MatchCaseCheckBox.Checked));
			}
		}
		#endregion

		#region Control Event Handlers
		private void CancelButtonClick(object sender, System.EventArgs e)
		{
			// Also reached through Escape, since this button is the form's CancelButton.
			this.Close();
		}

		private void TextToFindTextBoxTextChanged(object sender, System.EventArgs e)
		{
			if(this.TextToFindTextBox.Text.Length == 0)
			{
				this.FindNextButton.Enabled = false;
			}
			else
			{
				this.FindNextButton.Enabled = true;
			}
		}

		private void FindNextButtonClick(object sender, System.EventArgs e)
		{
			this.OnFindNext();
		}
		#endregion

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.CancelFindButton = new System.Windows.Forms.Button();
			this.FindNextButton = new System.Windows.Forms.Button();
			this.MatchCaseCheckBox = new System.Windows.Forms.CheckBox();
			this.TextToFindTextBox = new System.Windows.Forms.TextBox();
			this.FindWhatLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// CancelFindButton
			// 
			this.CancelFindButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.CancelFindButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelFindButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.CancelFindButton.Location = new System.Drawing.Point(264, 37);
			this.CancelFindButton.Name = "CancelFindButton";
			this.CancelFindButton.Size = new System.Drawing.Size(80, 22);
			this.CancelFindButton.TabIndex = 3;
			this.CancelFindButton.Text = "Cancel";
			this.CancelFindButton.Click += new System.EventHandler(this.CancelButtonClick);
			// 
			// FindNextButton
			// 
			this.FindNextButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.FindNextButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.FindNextButton.Location = new System.Drawing.Point(264, 7);
			this.FindNextButton.Name = "FindNextButton";
			this.FindNextButton.Size = new System.Drawing.Size(80, 23);
			this.FindNextButton.TabIndex = 2;
			this.FindNextButton.Text = "Find Next";
			this.FindNextButton.Click += new System.EventHandler(this.FindNextButtonClick);
			// 
			// MatchCaseCheckBox
			// 
			this.MatchCaseCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.MatchCaseCheckBox.Location = new System.Drawing.Point(8, 52);
			this.MatchCaseCheckBox.Name = "MatchCaseCheckBox";
			this.MatchCaseCheckBox.Size = new System.Drawing.Size(88, 15);
			this.MatchCaseCheckBox.TabIndex = 4;
			this.MatchCaseCheckBox.Text = "Match case";
			// 
			// TextToFindTextBox
			// 
			this.TextToFindTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.TextToFindTextBox.Location = new System.Drawing.Point(64, 7);
			this.TextToFindTextBox.Name = "TextToFindTextBox";
			this.TextToFindTextBox.Size = new System.Drawing.Size(192, 20);
			this.TextToFindTextBox.TabIndex = 1;
			this.TextToFindTextBox.TextChanged += new System.EventHandler(this.TextToFindTextBoxTextChanged);
			// 
			// FindWhatLabel
			// 
			this.FindWhatLabel.Location = new System.Drawing.Point(0, 7);
			this.FindWhatLabel.Name = "FindWhatLabel";
			this.FindWhatLabel.Size = new System.Drawing.Size(56, 23);
			this.FindWhatLabel.TabIndex = 0;
			this.FindWhatLabel.Text = "Find what:";
			// 
			// FindTextForm
			// 
			this.AcceptButton = this.FindNextButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelFindButton;
			this.ClientSize = new System.Drawing.Size(352, 85);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.MatchCaseCheckBox,
				this.CancelFindButton,
				this.FindNextButton,
				this.TextToFindTextBox,
				this.FindWhatLabel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(360, 101);
			this.Name = "FindTextForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Find";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
