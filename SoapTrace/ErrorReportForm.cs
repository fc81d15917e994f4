/*
 * Hosts an ErrorReportUserControl in a fixed dialog. Show creates one, passes it the message and
 * exception, shows it modally over the owner and disposes it. The client area follows the
 * control's size each time the control raises Expand.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SoapTrace
{
	/// <summary>
	/// The one dialog that tells the user of a failure; it hosts the ErrorReportUserControl and
	/// grows and shrinks with it.
	/// </summary>
	public class ErrorReportForm : System.Windows.Forms.Form
	{
		private ErrorReportUserControl ErrorReport;

		public ErrorReportForm()
		{
			InitializeComponent();
		}

		public static void Show(IWin32Window owner, string message, Exception e)
		{
			using(ErrorReportForm form = new ErrorReportForm())
			{
				form.ErrorReport.SetErrorText(message, e);
				form.ShowDialog(owner);
			}
		}

		private void ErrorReportExpand(object sender, ExpandEventArgs e)
		{
			ClientSize = ErrorReport.Size;
		}

		private void InitializeComponent()
		{
			ErrorReport = new ErrorReportUserControl();
			SuspendLayout();
			ErrorReport.Location = new Point(0, 0);
			ErrorReport.Expand += new ErrorReportUserControl.ExpandEventHandler(ErrorReportExpand);
			ClientSize = ErrorReport.Size;
			Controls.Add(ErrorReport);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Error";
			ResumeLayout(false);
		}
	}
}
