/*
 * Shows a snapshot of log entries in a details list, one row per entry with its time, level and
 * message. Rows are added only by AddLogEntries, so entries logged later do not appear.
 */
using System;
using System.Windows.Forms;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace
{
	/// <summary>
	/// Lists the messages that the core has logged: time, level and message.
	/// </summary>
	public class DebugLogForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView LogEntriesListView;

		public DebugLogForm()
		{
			InitializeComponent();
		}

		public void AddLogEntries(LogEntryCollection logEntries)
		{
			for(int i = 0; i < logEntries.Count; i++)
			{
				LogEntry logEntry = logEntries[i];
				// Gives 24-hour time to hundredths of a second, for example 14:05:09.37.
				ListViewItem item = new ListViewItem(logEntry.Time.ToString("HH:mm:ss.ff"));
				item.SubItems.Add(logEntry.Level.ToString());
				item.SubItems.Add(logEntry.Message);
				LogEntriesListView.Items.Add(item);
			}
		}

		private void InitializeComponent()
		{
			LogEntriesListView = new System.Windows.Forms.ListView();
			SuspendLayout();
			LogEntriesListView.Columns.Add("Time", 80, HorizontalAlignment.Left);
			LogEntriesListView.Columns.Add("Level", 50, HorizontalAlignment.Left);
			LogEntriesListView.Columns.Add("Message", 450, HorizontalAlignment.Left);
			LogEntriesListView.Dock = System.Windows.Forms.DockStyle.Fill;
			LogEntriesListView.FullRowSelect = true;
			LogEntriesListView.View = System.Windows.Forms.View.Details;
			ClientSize = new System.Drawing.Size(600, 300);
			Controls.Add(LogEntriesListView);
			Name = "DebugLogForm";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Debug Log";
			ResumeLayout(false);
		}
	}
}
