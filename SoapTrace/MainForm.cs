/*
 * Runs the main window. It loads the settings, starts one capture source according to them, and
 * turns that source's request and response events into rows of a list, with each response joining
 * the row of its client's pending request. The handlers move each event onto the window's thread
 * with BeginInvoke before the list or the pending table is touched. Selecting a row shows its
 * request and response in the two panes, shaped by the View options and the configured message
 * formatters. Closing the window stops capture and saves the layout and settings to the user
 * config file.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SoapTrace.Core;
using SoapTrace.Core.Communication;
using SoapTrace.Core.Diagnostics;
using SoapTrace.Core.Formatters;
using WinPcap;

namespace SoapTrace
{
	/// <summary>
	/// The main window: the request/response pairs on the left, the selected pair's request above
	/// its response on the right. It starts the monitor that the settings name and fills the list
	/// from its events.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		#region Controls
		private System.Windows.Forms.ListView SoapMessagesListView;
		private System.Windows.Forms.ColumnHeader TimeColumnHeader;
		private System.Windows.Forms.ColumnHeader WebServiceColumnHeader;
		private System.Windows.Forms.ColumnHeader WebServiceOperationColumnHeader;
		private System.Windows.Forms.ColumnHeader SourceColumnHeader;
		private System.Windows.Forms.Splitter SoapMessagesSplitter;
		private System.Windows.Forms.Panel MessagesPanel;
		private System.Windows.Forms.RichTextBox RequestRichTextBox;
		private System.Windows.Forms.Splitter MessagesSplitter;
		private System.Windows.Forms.RichTextBox ResponseRichTextBox;
		private System.Windows.Forms.NotifyIcon TrayIcon;
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem LogMessagesMenuItem;
		private System.Windows.Forms.MenuItem ViewHttpHeadersMenuItem;
		private System.Windows.Forms.MenuItem ViewRawSoapMessageMenuItem;
		private System.Windows.Forms.MenuItem ViewSoapMessageParametersMenuItem;
		private System.Windows.Forms.MenuItem ViewSoapEnvelopeMenuItem;
		private System.Windows.Forms.MenuItem WordWrapMenuItem;
		private System.Windows.Forms.MenuItem ShowInTrayMenuItem;
		#endregion

		#region Member Variables
		/// <summary>
		/// Loaded once and shared: the settings dialog changes it, and it is saved after the dialog
		/// returns OK and again on close.
		/// </summary>
		private SoapTraceConfiguration m_Config;
		/// <summary>
		/// Refers to the same object as m_Config.MainForm, so layout changes are saved with
		/// m_Config.
		/// </summary>
		private MainFormConfiguration m_MainFormConfig;
		/// <summary>
		/// After StartMonitor, at most one of these three is non-null; StopMonitor stops and clears
		/// all of them.
		/// </summary>
		private SoapPacketMonitor m_SoapPacketMonitor;
		private RawSocketSoapPacketMonitor m_RawSocketMonitor;
		private ProxyServer m_ProxyServer;
		private WebServiceClient m_ReplayClient;
		private SoapMessageLoggingManager m_LoggingManager;
		/// <summary>
		/// Holds the formatters in the order the config lists them, which is the order their output
		/// appears in a pane.
		/// </summary>
		private ArrayList m_MessageFormatters = new ArrayList();
		/// <summary>
		/// Logger events can arrive on other threads, so every access locks this collection.
		/// </summary>
		private LogEntryCollection m_LogEntries = new LogEntryCollection();
		private FindTextForm m_FindTextForm;
		/// <summary>
		/// The row of each client's request that still waits for its response.
		/// </summary>
		private Hashtable m_PendingRequests = new Hashtable();
		/// <summary>
		/// The pane that Find searches: the one that last had the focus.
		/// </summary>
		private RichTextBox m_FindRichTextBox;
		#endregion

		public MainForm()
		{
			InitializeComponent();

			// Uses the user file if it exists, otherwise the app config section, otherwise the
			// class defaults.
			m_Config = SoapTraceConfiguration.Load();
			m_MainFormConfig = m_Config.MainForm;
			m_LogEntries.CountLimit = m_Config.DebugMessagesCount;
			// Logger's event is static, so OnClosed removes this handler again; the new delegate
			// over the same method and target matches it.
			Logger.LogEntryAdded += new LogEventHandler(LoggerLogEntryAdded);

			m_LoggingManager = new SoapMessageLoggingManager(m_Config.SoapMessageLogger);
			LogMessagesMenuItem.Checked = m_LoggingManager.LoggingEnabled;
			CreateMessageFormatters();

			// Find searches the request pane until another pane has had the focus.
			m_FindRichTextBox = RequestRichTextBox;
			// Runs after InitializeComponent, because it sizes and fonts controls that must
			// already exist.
			ApplyMainFormConfiguration();
		}

		#region Start and stop

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Capture starts here rather than in the constructor, so the window handle that
			// BeginInvoke needs exists before the first event.
			StartMonitor();
		}

		protected override void OnClosed(EventArgs e)
		{
			// Stops first, so no events arrive while the layout and settings are being saved.
			StopMonitor();
			Logger.LogEntryAdded -= new LogEventHandler(LoggerLogEntryAdded);
			// Copies the layout into m_Config.MainForm before SaveConfiguration writes m_Config.
			SaveMainFormConfiguration();
			SaveConfiguration();
			TrayIcon.Visible = false;
			base.OnClosed(e);
		}

		/// <summary>
		/// Stops the running monitor and starts the one that the settings name.
		/// </summary>
		private void StartMonitor()
		{
			// Stopping first makes a restart from the settings dialog replace the running source
			// instead of adding another.
			StopMonitor();

			try
			{
				// The flags are checked in this order, so the proxy wins if several are set; with
				// none set, nothing is captured.
				if(m_Config.UseProxyServer)
				{
					m_ProxyServer = new ProxyServer();
					AddMessageHandlers(m_ProxyServer);
					m_ProxyServer.Start(m_Config.ProxyServerListeningPort, m_Config.RemoteServerIPAddress, m_Config.RemoteServerPort);
				}
				else if(m_Config.UseWinPcap)
				{
					m_SoapPacketMonitor = new SoapPacketMonitor();
					AddMessageHandlers(m_SoapPacketMonitor);
					m_SoapPacketMonitor.Start(m_Config.NetworkInterface, m_Config.RemoteServerIPAddress, m_Config.RemoteServerPort);
				}
				else if(m_Config.UseRawSockets)
				{
					m_RawSocketMonitor = new RawSocketSoapPacketMonitor();
					AddMessageHandlers(m_RawSocketMonitor);
					m_RawSocketMonitor.Start(m_Config.NetworkInterface, m_Config.RemoteServerIPAddress, m_Config.RemoteServerPort);
				}
			}
			catch(Exception ex)
			{
				// Clears whatever was half started before reporting the failure.
				StopMonitor();
				ShowError("Unable to start monitoring.", ex);
			}
		}

		private void StopMonitor()
		{
			if(m_ProxyServer != null)
			{
				m_ProxyServer.Stop();
				m_ProxyServer = null;
			}

			if(m_SoapPacketMonitor != null)
			{
				m_SoapPacketMonitor.Stop();
				m_SoapPacketMonitor = null;
			}

			if(m_RawSocketMonitor != null)
			{
				m_RawSocketMonitor.Stop();
				m_RawSocketMonitor = null;
			}
		}

		private void AddMessageHandlers(ProxyServer server)
		{
			server.SoapRequestMessageReceived += new SoapRequestMessageReceivedEventHandler(SoapRequestMessageReceived);
			server.SoapResponseMessageReceived += new SoapResponseMessageReceivedEventHandler(SoapResponseMessageReceived);
		}

		/// <summary>
		/// Serves both packet monitors; the proxy needs its own overload.
		/// </summary>
		private void AddMessageHandlers(SoapPacketMonitorBase monitor)
		{
			monitor.SoapRequestMessageReceived += new SoapRequestMessageReceivedEventHandler(SoapRequestMessageReceived);
			monitor.SoapResponseMessageReceived += new SoapResponseMessageReceivedEventHandler(SoapResponseMessageReceived);
		}

		/// <summary>
		/// Creates each message formatter that the configuration names by its type name.
		/// </summary>
		private void CreateMessageFormatters()
		{
			foreach(MessageFormatterEntry entry in m_Config.MessageFormatterEntries)
			{
				// An unknown type name gives null, and a type that is not an IMessageFormatter
				// gives null from "as"; either case is logged and skipped.
				Type formatterType = Type.GetType(entry.FullTypeName);
				IMessageFormatter formatter = null;

				if(formatterType != null)
				{
					formatter = Activator.CreateInstance(formatterType) as IMessageFormatter;
				}

				if(formatter != null)
				{
					m_MessageFormatters.Add(formatter);
				}
				else
				{
					Logger.LogError("Could not create the message formatter '" + entry.FullTypeName + "'.");
				}
			}
		}

		private void SaveConfiguration()
		{
			try
			{
				m_Config.Save();
			}
			catch(IOException ex)
			{
				Logger.LogError("Unable to save the configuration. " + ex.ToString());
			}
		}

		#endregion

		#region Messages

		/// <summary>
		/// Monitors raise their events on their own threads; the list is only touched on the
		/// window's thread.
		/// </summary>
		private void SoapRequestMessageReceived(object sender, SoapRequestReceivedEventArgs e)
		{
			// BeginInvoke returns at once. The original sender travels in the argument array, so
			// AddResponse can recognise the replay client.
			BeginInvoke(new SoapRequestMessageReceivedEventHandler(AddRequest), new object[] { sender, e });
		}

		private void SoapResponseMessageReceived(object sender, SoapResponseReceivedEventArgs e)
		{
			BeginInvoke(new SoapResponseMessageReceivedEventHandler(AddResponse), new object[] { sender, e });
		}

		private void AddRequest(object sender, SoapRequestReceivedEventArgs e)
		{
			SoapRequest request = e.Request;
			ListViewItem item = new ListViewItem(request.TimeReceived.ToString("HH:mm:ss.ff"));
			item.SubItems.Add(request.WebService);
			item.SubItems.Add(request.WebMethod);
			item.SubItems.Add(request.Source);
			item.Tag = request;

			SoapMessagesListView.Items.Add(item);
			// A second request from the same client replaces the earlier entry, and that earlier
			// row then never receives a response.
			m_PendingRequests[e.ClientId] = item;
		}

		private void AddResponse(object sender, SoapResponseReceivedEventArgs e)
		{
			// The Hashtable gives null for an unknown client, so a response with no pending row is
			// neither paired nor logged.
			ListViewItem item = (ListViewItem)m_PendingRequests[e.ClientId];

			if(item != null)
			{
				m_PendingRequests.Remove(e.ClientId);
				SoapRequestAndResponse requestAndResponse = new SoapRequestAndResponse((SoapRequest)item.Tag, e.Response);
				// The row's Tag changes from the request to the pair; GetSelectedRequest and
				// ShowSelectedMessages accept either.
				item.Tag = requestAndResponse;

				// Logs the pair under the configured server address and port, not the addresses
				// actually seen.
				m_LoggingManager.Log(m_Config.RemoteServerIPAddress, m_Config.RemoteServerPort, requestAndResponse);

				if(item.Selected)
				{
					ShowSelectedMessages();
				}
			}

			// A replayed exchange ends after its response, whether or not a pending row matched
			// it.
			if(sender == m_ReplayClient)
			{
				m_ReplayClient.Shutdown();
			}
		}

		/// <summary>
		/// Returns null when no row is selected; otherwise returns the request from either kind of
		/// Tag.
		/// </summary>
		private SoapRequest GetSelectedRequest()
		{
			SoapRequest request = null;

			if(SoapMessagesListView.SelectedItems.Count > 0)
			{
				object tag = SoapMessagesListView.SelectedItems[0].Tag;
				request = tag as SoapRequest;

				if(tag is SoapRequestAndResponse)
				{
					request = ((SoapRequestAndResponse)tag).Request;
				}
			}

			return request;
		}

		private void ShowSelectedMessages()
		{
			SoapRequest request = GetSelectedRequest();
			SoapResponse response = null;

			// A non-null request means a row is selected, so SelectedItems[0] exists here.
			if(request != null && SoapMessagesListView.SelectedItems[0].Tag is SoapRequestAndResponse)
			{
				response = ((SoapRequestAndResponse)SoapMessagesListView.SelectedItems[0].Tag).Response;
			}

			// The request is both the owner and the message, so its formatters get its Uri,
			// service and method.
			ShowMessage(RequestRichTextBox, request, request, true);
			// While the response is pending it is null, and the pane is simply cleared.
			ShowMessage(ResponseRichTextBox, request, response, false);
		}

		/// <summary>
		/// Shows, in this order, what the View menu has checked: the HTTP header, the raw message,
		/// the message's parameters and the SOAP envelope.
		/// </summary>
		private void ShowMessage(RichTextBox box, SoapRequest request, SoapMessage message, bool isRequest)
		{
			box.Clear();

			if(message == null)
			{
				return;
			}

			// Text appended without a colour uses the box's foreground colour.
			FormattedText text = new FormattedText(box.ForeColor);

			if(m_MainFormConfig.ViewHttpHeaders)
			{
				text.Append(message.Header);
			}

			if(m_MainFormConfig.ViewRawSoapMessage)
			{
				text.Append(message.Message + Environment.NewLine + Environment.NewLine);
			}

			if(m_MainFormConfig.ViewSoapMessageParameters)
			{
				foreach(IMessageFormatter formatter in m_MessageFormatters)
				{
					FormattedText parameters;

					if(isRequest)
					{
						parameters = formatter.FormatRequest(m_Config.RemoteServerIPAddress, request.Uri, request.WebService, request.WebMethod, message);
					}
					else
					{
						// The response is formatted with its request's Uri, service and method,
						// since the response carries no operation name to look up.
						parameters = formatter.FormatResponse(m_Config.RemoteServerIPAddress, request.Uri, request.WebService, request.WebMethod, message);
					}

					AppendFormattedText(text, parameters);
				}
			}

			// An empty body is skipped, so the XML formatter never gets empty input.
			if(m_MainFormConfig.ViewSoapEnvelope && message.Message.Length > 0)
			{
				AppendFormattedText(text, new XmlFormatter().Format(message.Message));
			}

			RichTextBoxFormatter.Format(box, text);

			if(m_MainFormConfig.ViewHttpHeaders)
			{
				// The header is appended first, so it starts at 0. Its length drops "\r\n" to "\n"
				// because RichTextBox keeps each line break as one character: "A\r\nB\r\n" (6)
				// becomes 4.
				new RichTextBoxHttpHeaderFormatter().Format(box, 0, message.Header.Replace("\r\n", "\n").Length);
				// Puts the caret back at the top after the header colouring changed the selection.
				box.Select(0, 0);
			}
		}

		private static void AppendFormattedText(FormattedText text, FormattedText textToAppend)
		{
			foreach(FormattedTextItem item in textToAppend.Items)
			{
				text.Append(item.Text, item.Colour);
			}
		}

		private void SoapMessagesListViewSelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowSelectedMessages();
		}

		#endregion

		#region Menu actions

		private void OpenWsdlMenuItemClick(object sender, System.EventArgs e)
		{
			using(OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "WSDL files (*.wsdl)|*.wsdl|All files (*.*)|*.*";

				if(dialog.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						WebServicesDescriptionLanguageFile wsdlFile = new WebServicesDescriptionLanguageFile();

						using(StreamReader reader = new StreamReader(dialog.FileName))
						{
							// If Load throws, no formatter receives the service, and the error
							// dialog is shown.
							wsdlFile.Load(reader);
						}

						foreach(IMessageFormatter formatter in m_MessageFormatters)
						{
							SoapMessageFormatter soapMessageFormatter = formatter as SoapMessageFormatter;

							if(soapMessageFormatter != null)
							{
								// Only SoapMessageFormatters receive the service description;
								// other formatters are left as they are.
								soapMessageFormatter.WebServices.Add(wsdlFile.WebService);
							}
						}

						// Redraws the selected row, so the new description is used for its
						// parameters.
						ShowSelectedMessages();
					}
					catch(Exception ex)
					{
						ShowError("Unable to read the WSDL file '" + dialog.FileName + "'.", ex);
					}
				}
			}
		}

		private void ExitMenuItemClick(object sender, System.EventArgs e)
		{
			Close();
		}

		private void FindMenuItemClick(object sender, System.EventArgs e)
		{
			// A closed find window is disposed, so a new one is made and wired up.
			if(m_FindTextForm == null || m_FindTextForm.IsDisposed)
			{
				m_FindTextForm = new FindTextForm();
				m_FindTextForm.Owner = this;
				m_FindTextForm.FindNext += new FindTextForm.FindNextEventHandler(FindTextFormFindNext);
				// The find text is seeded from the pane's selection only when the window is
				// created.
				m_FindTextForm.FindText = m_FindRichTextBox.SelectedText;
			}

			m_FindTextForm.Show();
			m_FindTextForm.Activate();
		}

		/// <summary>
		/// Searches the pane that last had the focus, from the caret on.
		/// </summary>
		private void FindTextFormFindNext(object sender, FindNextEventArgs e)
		{
			RichTextBox box = m_FindRichTextBox;
			RichTextBoxFinds options = RichTextBoxFinds.None;

			if(e.CaseSensitive)
			{
				options = RichTextBoxFinds.MatchCase;
			}

			// Searching starts after the current selection, so repeated Find Next moves on: a
			// match at 10 with length 4 makes the next search start at 14.
			int start = box.SelectionStart + box.SelectionLength;
			int index = -1;

			// At the end of the text there is nothing to search, and the code does not wrap round,
			// so "not found" is shown.
			if(start < box.TextLength)
			{
				index = box.Find(e.FindText, start, options);
			}

			if(index >= 0)
			{
				box.Select(index, e.FindText.Length);
				box.ScrollToCaret();
				box.Focus();
			}
			else
			{
				// The find window owns the message box, so the box appears above it.
				MessageBox.Show(m_FindTextForm, "The text '" + e.FindText + "' was not found.", "Find");
			}
		}

		private void RichTextBoxEnter(object sender, System.EventArgs e)
		{
			// Both panes share this handler, so whichever pane was entered last becomes the Find
			// target.
			m_FindRichTextBox = (RichTextBox)sender;
		}

		private void SettingsMenuItemClick(object sender, System.EventArgs e)
		{
			using(SettingsForm form = new SettingsForm())
			{
				form.GetNetworkInterfaces += new EventHandler(SettingsFormGetNetworkInterfaces);
				form.RemoteServerIPAddress = m_Config.RemoteServerIPAddress;
				form.RemoteServerPort = m_Config.RemoteServerPort;
				form.ProxyServerListeningPort = m_Config.ProxyServerListeningPort;
				form.UseProxyServer = m_Config.UseProxyServer;
				form.UseWinPcap = m_Config.UseWinPcap;
				form.UseRawSockets = m_Config.UseRawSockets;

				// Interfaces are listed only for the capture modes, so the saved interface can be
				// selected in the list.
				if(m_Config.UseWinPcap || m_Config.UseRawSockets)
				{
					SettingsFormGetNetworkInterfaces(form, EventArgs.Empty);
					form.SelectedNetworkInterface = m_Config.NetworkInterface;
				}

				if(form.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						// Both ports are read before either is stored, so a value the form cannot
						// convert leaves the settings unchanged, and the return below skips saving
						// and restarting.
						int remoteServerPort = form.RemoteServerPort;
						int proxyServerListeningPort = form.ProxyServerListeningPort;

						m_Config.RemoteServerPort = remoteServerPort;
						m_Config.ProxyServerListeningPort = proxyServerListeningPort;
					}
					catch(Exception ex)
					{
						ShowError("The settings could not be read.", ex);
						return;
					}

					m_Config.RemoteServerIPAddress = form.RemoteServerIPAddress;
					m_Config.UseProxyServer = form.UseProxyServer;
					m_Config.UseWinPcap = form.UseWinPcap;
					m_Config.UseRawSockets = form.UseRawSockets;
					m_Config.NetworkInterface = form.SelectedNetworkInterface;

					SaveConfiguration();
					// Restarts capture, so the new source, address or port takes effect at once.
					StartMonitor();
				}
			}
		}

		/// <summary>
		/// Answers the settings form with the interfaces that WinPcap lists.
		/// </summary>
		private void SettingsFormGetNetworkInterfaces(object sender, EventArgs e)
		{
			NetworkInterfaceNameCollection names = new NetworkInterfaceNameCollection();

			try
			{
				// On failure the form still receives the names collected before the error.
				foreach(NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
				{
					names.Add(new NetworkInterfaceName(networkInterface.Name, networkInterface.Description));
				}
			}
			catch(Exception ex)
			{
				ShowError("Unable to list the network interfaces.", ex);
			}

			((SettingsForm)sender).AddNetworkInterfaceNames(names);
		}

		private void ReplayMenuItemClick(object sender, System.EventArgs e)
		{
			SoapRequest request = GetSelectedRequest();

			if(request == null)
			{
				return;
			}

			if(m_ReplayClient != null)
			{
				// Only one replay runs at a time; the previous client is shut down first.
				m_ReplayClient.Shutdown();
			}

			try
			{
				m_ReplayClient = new WebServiceClient();
				// The sent request goes through the same handler as captured ones, so the replay
				// appears as a new row and its response pairs with it by ClientId.
				m_ReplayClient.SoapRequestMessageSent += new SoapRequestMessageReceivedEventHandler(SoapRequestMessageReceived);
				m_ReplayClient.SoapResponseMessageReceived += new SoapResponseMessageReceivedEventHandler(SoapResponseMessageReceived);
				m_ReplayClient.Connect(m_Config.RemoteServerIPAddress, m_Config.RemoteServerPort);
				m_ReplayClient.Send(request);
			}
			catch(Exception ex)
			{
				ShowError("Unable to replay the request.", ex);
			}
		}

		private void LogMessagesMenuItemClick(object sender, System.EventArgs e)
		{
			LogMessagesMenuItem.Checked = !LogMessagesMenuItem.Checked;
			m_LoggingManager.LoggingEnabled = LogMessagesMenuItem.Checked;
		}

		private void ViewMenuItemClick(object sender, System.EventArgs e)
		{
			MenuItem menuItem = (MenuItem)sender;
			// One handler serves all six View items: it toggles the clicked item, then copies
			// every item's state into the config.
			menuItem.Checked = !menuItem.Checked;

			m_MainFormConfig.ViewHttpHeaders = ViewHttpHeadersMenuItem.Checked;
			m_MainFormConfig.ViewRawSoapMessage = ViewRawSoapMessageMenuItem.Checked;
			m_MainFormConfig.ViewSoapMessageParameters = ViewSoapMessageParametersMenuItem.Checked;
			m_MainFormConfig.ViewSoapEnvelope = ViewSoapEnvelopeMenuItem.Checked;
			m_MainFormConfig.WordWrap = WordWrapMenuItem.Checked;
			m_MainFormConfig.ShowInTray = ShowInTrayMenuItem.Checked;

			RequestRichTextBox.WordWrap = m_MainFormConfig.WordWrap;
			ResponseRichTextBox.WordWrap = m_MainFormConfig.WordWrap;
			ShowSelectedMessages();
		}

		private void TextFontMenuItemClick(object sender, System.EventArgs e)
		{
			Font font = ChooseFont(RequestRichTextBox.Font);

			if(font != null)
			{
				m_MainFormConfig.TextFontName = font.Name;
				m_MainFormConfig.TextFontSize = font.Size;
				m_MainFormConfig.TextFontStyle = font.Style;
				RequestRichTextBox.Font = font;
				ResponseRichTextBox.Font = font;
				ShowSelectedMessages();
			}
		}

		private void ListFontMenuItemClick(object sender, System.EventArgs e)
		{
			Font font = ChooseFont(SoapMessagesListView.Font);

			if(font != null)
			{
				m_MainFormConfig.ListFontName = font.Name;
				m_MainFormConfig.ListFontSize = font.Size;
				m_MainFormConfig.ListFontStyle = font.Style;
				SoapMessagesListView.Font = font;
			}
		}

		private Font ChooseFont(Font font)
		{
			using(FontDialog dialog = new FontDialog())
			{
				dialog.Font = font;

				if(dialog.ShowDialog(this) == DialogResult.OK)
				{
					return dialog.Font;
				}
			}

			return null;
		}

		private void DebugLogMenuItemClick(object sender, System.EventArgs e)
		{
			DebugLogForm form = new DebugLogForm();

			// Copies the entries under the lock, so the list cannot change while the form reads
			// it.
			lock(m_LogEntries)
			{
				form.AddLogEntries(m_LogEntries);
			}

			form.Show(this);
		}

		private void LoggerLogEntryAdded(object sender, LogEventArgs e)
		{
			lock(m_LogEntries)
			{
				m_LogEntries.Add(e.LogEntry);
			}
		}

		#endregion

		#region Tray

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// OnResize can run before the constructor has set m_MainFormConfig, so the null check
			// comes before ShowInTray is read.
			if(WindowState == FormWindowState.Minimized && m_MainFormConfig != null && m_MainFormConfig.ShowInTray)
			{
				Hide();
				TrayIcon.Visible = true;
			}
		}

		private void TrayIconDoubleClick(object sender, System.EventArgs e)
		{
			Show();
			// Restores the window before Activate, so it comes to the front at normal size.
			WindowState = FormWindowState.Normal;
			TrayIcon.Visible = false;
			Activate();
		}

		#endregion

		#region Configuration

		private void ApplyMainFormConfiguration()
		{
			Location = m_MainFormConfig.Location;
			ClientSize = m_MainFormConfig.ClientSize;
			// Location and ClientSize are set before WindowState, so a maximised window keeps its
			// normal bounds for later.
			WindowState = m_MainFormConfig.WindowState;

			// The list's width sets the left pane, and the request box's height sets the top of
			// the right pane; the splitters move these same values.
			SoapMessagesListView.Width = m_MainFormConfig.SoapMessagesPanelWidth;
			RequestRichTextBox.Height = m_MainFormConfig.MessageRequestPanelHeight;
			TimeColumnHeader.Width = m_MainFormConfig.TimeColumnHeaderWidth;
			WebServiceColumnHeader.Width = m_MainFormConfig.WebServiceColumnHeaderWidth;
			WebServiceOperationColumnHeader.Width = m_MainFormConfig.WebServiceOperationColumnHeaderWidth;
			SourceColumnHeader.Width = m_MainFormConfig.SourceColumnHeaderWidth;

			Font textFont = new Font(m_MainFormConfig.TextFontName, m_MainFormConfig.TextFontSize, m_MainFormConfig.TextFontStyle);
			RequestRichTextBox.Font = textFont;
			ResponseRichTextBox.Font = textFont;
			SoapMessagesListView.Font = new Font(m_MainFormConfig.ListFontName, m_MainFormConfig.ListFontSize, m_MainFormConfig.ListFontStyle);

			RequestRichTextBox.WordWrap = m_MainFormConfig.WordWrap;
			ResponseRichTextBox.WordWrap = m_MainFormConfig.WordWrap;
			WordWrapMenuItem.Checked = m_MainFormConfig.WordWrap;
			ShowInTrayMenuItem.Checked = m_MainFormConfig.ShowInTray;
			ViewHttpHeadersMenuItem.Checked = m_MainFormConfig.ViewHttpHeaders;
			ViewRawSoapMessageMenuItem.Checked = m_MainFormConfig.ViewRawSoapMessage;
			ViewSoapMessageParametersMenuItem.Checked = m_MainFormConfig.ViewSoapMessageParameters;
			ViewSoapEnvelopeMenuItem.Checked = m_MainFormConfig.ViewSoapEnvelope;
		}

		private void SaveMainFormConfiguration()
		{
			// A maximised state is saved as is; a minimised one is saved as Normal, so the next
			// start does not open minimised.
			m_MainFormConfig.WindowState = WindowState;

			// A minimised or maximised window keeps the normal position and size it had before.
			if(WindowState == FormWindowState.Normal)
			{
				m_MainFormConfig.Location = Location;
				m_MainFormConfig.ClientSize = ClientSize;
			}
			else if(WindowState == FormWindowState.Minimized)
			{
				m_MainFormConfig.WindowState = FormWindowState.Normal;
			}

			// Saved in every window state, since these sizes do not depend on it.
			m_MainFormConfig.SoapMessagesPanelWidth = SoapMessagesListView.Width;
			m_MainFormConfig.MessageRequestPanelHeight = RequestRichTextBox.Height;
			m_MainFormConfig.TimeColumnHeaderWidth = TimeColumnHeader.Width;
			m_MainFormConfig.WebServiceColumnHeaderWidth = WebServiceColumnHeader.Width;
			m_MainFormConfig.WebServiceOperationColumnHeaderWidth = WebServiceOperationColumnHeader.Width;
			m_MainFormConfig.SourceColumnHeaderWidth = SourceColumnHeader.Width;
		}

		#endregion

		private void ShowError(string message, Exception e)
		{
			// Every failure is reported through the same modal error dialog, owned by this window.
			ErrorReportForm.Show(this, message, e);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Controls are added fill-first because WinForms docks the last added control first: the
		/// list takes the left edge, the splitter sits next to it and the panel fills the rest.
		/// Inside the panel the request takes the top, then the splitter, and the response fills
		/// the remainder.
		/// </summary>
		private void InitializeComponent()
		{
			SoapMessagesListView = new System.Windows.Forms.ListView();
			TimeColumnHeader = new System.Windows.Forms.ColumnHeader();
			WebServiceColumnHeader = new System.Windows.Forms.ColumnHeader();
			WebServiceOperationColumnHeader = new System.Windows.Forms.ColumnHeader();
			SourceColumnHeader = new System.Windows.Forms.ColumnHeader();
			SoapMessagesSplitter = new System.Windows.Forms.Splitter();
			MessagesPanel = new System.Windows.Forms.Panel();
			RequestRichTextBox = new System.Windows.Forms.RichTextBox();
			MessagesSplitter = new System.Windows.Forms.Splitter();
			ResponseRichTextBox = new System.Windows.Forms.RichTextBox();
			TrayIcon = new System.Windows.Forms.NotifyIcon();
			MainMenu = new System.Windows.Forms.MainMenu();
			LogMessagesMenuItem = new System.Windows.Forms.MenuItem("&Log Messages", new System.EventHandler(LogMessagesMenuItemClick));
			ViewHttpHeadersMenuItem = new System.Windows.Forms.MenuItem("&HTTP Headers", new System.EventHandler(ViewMenuItemClick));
			ViewRawSoapMessageMenuItem = new System.Windows.Forms.MenuItem("&Raw SOAP Message", new System.EventHandler(ViewMenuItemClick));
			ViewSoapMessageParametersMenuItem = new System.Windows.Forms.MenuItem("SOAP Message &Parameters", new System.EventHandler(ViewMenuItemClick));
			ViewSoapEnvelopeMenuItem = new System.Windows.Forms.MenuItem("SOAP &Envelope", new System.EventHandler(ViewMenuItemClick));
			WordWrapMenuItem = new System.Windows.Forms.MenuItem("&Word Wrap", new System.EventHandler(ViewMenuItemClick));
			ShowInTrayMenuItem = new System.Windows.Forms.MenuItem("Show in &Tray", new System.EventHandler(ViewMenuItemClick));
			MessagesPanel.SuspendLayout();
			SuspendLayout();
			//
			// MainMenu
			//
			MainMenu.MenuItems.Add(new System.Windows.Forms.MenuItem("&File", new System.Windows.Forms.MenuItem[] {
				new System.Windows.Forms.MenuItem("&Open WSDL...", new System.EventHandler(OpenWsdlMenuItemClick)),
				new System.Windows.Forms.MenuItem("-"),
				new System.Windows.Forms.MenuItem("E&xit", new System.EventHandler(ExitMenuItemClick))}));
			MainMenu.MenuItems.Add(new System.Windows.Forms.MenuItem("&Edit", new System.Windows.Forms.MenuItem[] {
				new System.Windows.Forms.MenuItem("&Find...", new System.EventHandler(FindMenuItemClick), System.Windows.Forms.Shortcut.CtrlF)}));
			MainMenu.MenuItems.Add(new System.Windows.Forms.MenuItem("&View", new System.Windows.Forms.MenuItem[] {
				ViewHttpHeadersMenuItem,
				ViewRawSoapMessageMenuItem,
				ViewSoapMessageParametersMenuItem,
				ViewSoapEnvelopeMenuItem,
				new System.Windows.Forms.MenuItem("-"),
				WordWrapMenuItem,
				ShowInTrayMenuItem,
				new System.Windows.Forms.MenuItem("Te&xt Font...", new System.EventHandler(TextFontMenuItemClick)),
				new System.Windows.Forms.MenuItem("&List Font...", new System.EventHandler(ListFontMenuItemClick)),
				new System.Windows.Forms.MenuItem("-"),
				new System.Windows.Forms.MenuItem("&Debug Log...", new System.EventHandler(DebugLogMenuItemClick))}));
			MainMenu.MenuItems.Add(new System.Windows.Forms.MenuItem("&Tools", new System.Windows.Forms.MenuItem[] {
				new System.Windows.Forms.MenuItem("&Replay", new System.EventHandler(ReplayMenuItemClick)),
				LogMessagesMenuItem,
				new System.Windows.Forms.MenuItem("-"),
				new System.Windows.Forms.MenuItem("&Settings...", new System.EventHandler(SettingsMenuItemClick))}));
			//
			// SoapMessagesListView
			//
			TimeColumnHeader.Text = "Time";
			WebServiceColumnHeader.Text = "Web Service";
			WebServiceOperationColumnHeader.Text = "Operation";
			SourceColumnHeader.Text = "Source";
			SoapMessagesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				TimeColumnHeader,
				WebServiceColumnHeader,
				WebServiceOperationColumnHeader,
				SourceColumnHeader});
			SoapMessagesListView.Dock = System.Windows.Forms.DockStyle.Left;
			SoapMessagesListView.FullRowSelect = true;
			SoapMessagesListView.HideSelection = false;
			SoapMessagesListView.MultiSelect = false;
			SoapMessagesListView.Name = "SoapMessagesListView";
			SoapMessagesListView.View = System.Windows.Forms.View.Details;
			SoapMessagesListView.SelectedIndexChanged += new System.EventHandler(SoapMessagesListViewSelectedIndexChanged);
			//
			// SoapMessagesSplitter
			//
			SoapMessagesSplitter.Dock = System.Windows.Forms.DockStyle.Left;
			SoapMessagesSplitter.Name = "SoapMessagesSplitter";
			//
			// RequestRichTextBox
			//
			RequestRichTextBox.DetectUrls = false;
			RequestRichTextBox.Dock = System.Windows.Forms.DockStyle.Top;
			RequestRichTextBox.HideSelection = false;
			RequestRichTextBox.Name = "RequestRichTextBox";
			RequestRichTextBox.ReadOnly = true;
			RequestRichTextBox.Enter += new System.EventHandler(RichTextBoxEnter);
			//
			// MessagesSplitter
			//
			MessagesSplitter.Dock = System.Windows.Forms.DockStyle.Top;
			MessagesSplitter.Name = "MessagesSplitter";
			//
			// ResponseRichTextBox
			//
			ResponseRichTextBox.DetectUrls = false;
			ResponseRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			ResponseRichTextBox.HideSelection = false;
			ResponseRichTextBox.Name = "ResponseRichTextBox";
			ResponseRichTextBox.ReadOnly = true;
			ResponseRichTextBox.Enter += new System.EventHandler(RichTextBoxEnter);
			//
			// MessagesPanel
			//
			MessagesPanel.Controls.Add(ResponseRichTextBox);
			MessagesPanel.Controls.Add(MessagesSplitter);
			MessagesPanel.Controls.Add(RequestRichTextBox);
			MessagesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			MessagesPanel.Name = "MessagesPanel";
			//
			// TrayIcon
			//
			TrayIcon.Icon = System.Drawing.SystemIcons.Application;
			TrayIcon.Text = "SoapTrace";
			TrayIcon.DoubleClick += new System.EventHandler(TrayIconDoubleClick);
			//
			// MainForm
			//
			Controls.Add(MessagesPanel);
			Controls.Add(SoapMessagesSplitter);
			Controls.Add(SoapMessagesListView);
			Menu = MainMenu;
			Name = "MainForm";
			StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			Text = "SoapTrace";
			MessagesPanel.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion
	}
}
