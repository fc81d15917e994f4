using System;
using System.Windows.Forms;

namespace SoapTrace
{
	/// <summary>
	/// Starts the program with its main window.
	/// </summary>
	public class Program
	{
		private Program()
		{
		}

		[STAThread]
		public static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
