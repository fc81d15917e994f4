/*
 * Dialog for choosing how traffic is captured (as a proxy listening on a local port, or by packet
 * capture through WinPcap or raw sockets on a chosen network interface) and which remote server
 * and port to watch. The public properties read and write the controls directly. The mode setters
 * also enable and disable the related controls while m_ProcessEvents is false, so the
 * CheckedChanged handlers do not re-enter them. Choosing a capture mode raises
 * GetNetworkInterfaces so a listener can fill the interface list through AddNetworkInterfaceNames.
 * Input checks only show ErrorProvider icons and never block focus or closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SoapTrace.Core.Communication;
using System.Globalization;

namespace SoapTrace
{
	/// <summary>
	/// Summary description for SettingsForm.
	/// </summary>
	public class SettingsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Backing delegate for the explicit GetNetworkInterfaces accessors; OnGetNetworkInterfaces
		/// invokes it.
		/// </summary>
		private System.EventHandler GetNetworkInterfacesHandler;

		private System.Windows.Forms.Label RemoteServerIPAddressLabel;
		
		private System.Windows.Forms.ErrorProvider ErrorProvider;
		private System.Windows.Forms.Label RemoteServerPortLabel;
		private System.Windows.Forms.RadioButton UseRawSocketsRadioButton;
		private System.Windows.Forms.RadioButton UseWinPcapRadioButton;
		private System.Windows.Forms.GroupBox RemoteServerSettingsGroupBox;
		private System.Windows.Forms.GroupBox ProxyServerSettingsGroupBox;
		private System.Windows.Forms.Label NetworkInterfaceLabel;
		private System.Windows.Forms.Label ProxyPortLabel;
		private System.Windows.Forms.TextBox RemoteServerTextBox;
		private System.Windows.Forms.TextBox ListeningPortTextBox;
		private System.Windows.Forms.TextBox RemoteServerPortTextBox;
		private System.Windows.Forms.ComboBox NetworkInterfaceComboBox;
		private System.Windows.Forms.Button CancelFormButton;
		private System.Windows.Forms.GroupBox PacketCaptureSettingsGroupBox;
		private System.Windows.Forms.RadioButton UseProxyServerRadioButton;
		private System.Windows.Forms.Button OKFormButton;
		public event EventHandler GetNetworkInterfaces
		{
			add
			{
                GetNetworkInterfacesHandler += value;
			}
			remove
			{
                GetNetworkInterfacesHandler -= value;
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components;
		/// <summary>
		/// Kept parallel to the combo box items: combo index i shows the Description of element i,
		/// and SelectedNetworkInterface maps the index back to element i's Name.
		/// </summary>
		private NetworkInterfaceNameCollection m_NetworkInterfaceNames = new NetworkInterfaceNameCollection();
		/// <summary>
		/// Cleared while a mode setter changes radio buttons, so the CheckedChanged handlers that
		/// fire as a result skip their work instead of calling the setters again.
		/// </summary>
		private bool m_ProcessEvents = true;
		
		public SettingsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public int RemoteServerPort 
		{ 
			get 
			{ 
				// Precondition: the text must parse as an integer; text such as "abc" makes
				// Convert.ToInt32 throw FormatException, because the ErrorProvider icon does not
				// stop the value being read.
				return Convert.ToInt32(RemoteServerPortTextBox.Text,
					CultureInfo.InvariantCulture);
			}
			set
			{
				RemoteServerPortTextBox.Text = value.ToString(
					CultureInfo.InvariantCulture);
			}
		}
		public string RemoteServerIPAddress {get{return RemoteServerTextBox.Text;}set{RemoteServerTextBox.Text = value;}}

		public int ProxyServerListeningPort	
		{ 
			get
			{
				return Convert.ToInt32(ListeningPortTextBox.Text,
					CultureInfo.InvariantCulture);
			}
			set
			{
				ListeningPortTextBox.Text = value.ToString(
					CultureInfo.InvariantCulture);
			}
		}

		public bool UseProxyServer
		{
			get{return UseProxyServerRadioButton.Checked;}
			set
			{
				try
				{
					// The try/finally restores event processing even if a control assignment
					// throws.
					m_ProcessEvents = false;
					
					UseProxyServerRadioButton.Checked = value;
					ListeningPortTextBox.Enabled = value;

					// The proxy button sits in a different group box from the capture buttons, so
					// WinForms does not uncheck them automatically; it is done here by hand.
					// Passing false changes only the proxy button and the port box.
					if(value)
					{
						UseWinPcapRadioButton.Checked = false;
						UseRawSocketsRadioButton.Checked = false;
						NetworkInterfaceComboBox.Enabled = false;
					}
				}
				finally
				{
					m_ProcessEvents = true;
				}
			}
		}
		
		public bool UseWinPcap
		{
			get{return UseWinPcapRadioButton.Checked;}
			set
			{
				try
				{
					m_ProcessEvents = false;
					
					UseWinPcapRadioButton.Checked = value;

					// WinPcap and raw sockets share a group box, so checking one clears the other
					// automatically; only the proxy side is switched off here.
					if(value)
					{
						ListeningPortTextBox.Enabled = false;
						NetworkInterfaceComboBox.Enabled = true;
						UseProxyServerRadioButton.Checked = false;
					}
				}
				finally
				{
					m_ProcessEvents = true;
				}
			}
		}
		
		public bool UseRawSockets
		{
			get{return UseRawSocketsRadioButton.Checked;}
			set
			{
				try
				{
					m_ProcessEvents = false;

					UseRawSocketsRadioButton.Checked = value;

					if(value)
					{
						ListeningPortTextBox.Enabled = false;
						NetworkInterfaceComboBox.Enabled = true;
						UseProxyServerRadioButton.Checked = false;
					}
				}
				finally
				{
					m_ProcessEvents = true;
				}
			}
		}

		/// <summary>
		/// Replaces the list, stores the collection for index-to-name lookup, and selects the first
		/// entry when there is one.
		/// </summary>
		public void AddNetworkInterfaceNames(NetworkInterfaceNameCollection names)
		{
			NetworkInterfaceComboBox.Items.Clear();
			
			foreach(NetworkInterfaceName name in names)
			{
				NetworkInterfaceComboBox.Items.Add(name.Description);
			}

			if(NetworkInterfaceComboBox.Items.Count > 0)
			{
				NetworkInterfaceComboBox.SelectedIndex = 0;
			}

			m_NetworkInterfaceNames = names;
		}
		
		public string SelectedNetworkInterface
		{
			get
			{
				if(NetworkInterfaceComboBox.Items.Count > 0)
				{
					// The combo box shows descriptions, but callers get the interface Name at the
					// same index.
					return m_NetworkInterfaceNames[NetworkInterfaceComboBox.SelectedIndex].Name;
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				if(NetworkInterfaceComboBox.Items.Count > 0)
				{
					// Every element is compared, so with duplicate names the last match is
					// selected; with no match the selection stays unchanged.
					for(int i = 0; i < m_NetworkInterfaceNames.Count; i++)
					{
						NetworkInterfaceName name = m_NetworkInterfaceNames[i];
						
						if(name.Name == value)
						{
							NetworkInterfaceComboBox.SelectedIndex = i;
						}
					}
				}
			}
		}

		#region Events

		protected void OnGetNetworkInterfaces()
		{
			if(GetNetworkInterfacesHandler != null)
			{
				// Raised synchronously, so a listener can fill the combo box before the radio
				// button handler returns.
				GetNetworkInterfacesHandler(this, new EventArgs());
			}
		}
		#endregion

		#region Actions

		
		
		private void OKFormButtonClick(object sender, System.EventArgs e)
		{
			// The button's DialogResult property, set in InitializeComponent, gives ShowDialog
			// callers OK or Cancel; Close itself adds nothing to that.
			this.Close();
		}

		private void CancelFormButtonClick(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Fires both when the button is checked and when it is unchecked; sender.Checked tells
		/// which. The interface list is requested only on becoming checked.
		/// </summary>
		private void UseWinPcapRadioButtonCheckedChanged(object sender, System.EventArgs e)
		{
			if(m_ProcessEvents)
			{
				RadioButton winPcapRadioButton = (RadioButton) sender;
				UseWinPcap = winPcapRadioButton.Checked;
				ValidateRemoteServerIPAddressForPacketCapture();
				ValidateListeningPort();
			
				if(UseWinPcap)
				{
					OnGetNetworkInterfaces();
				}
			}
		}
		
		private void UseRawSocketsRadioButtonCheckedChanged(object sender, System.EventArgs e)
		{
			if(m_ProcessEvents)
			{
				RadioButton rawSocketsRadioButton = (RadioButton) sender;
				UseRawSockets = rawSocketsRadioButton.Checked;
				ValidateRemoteServerIPAddressForPacketCapture();
				ValidateListeningPort();

				if(UseRawSockets)
				{
					OnGetNetworkInterfaces();
				}
			}
		}
		
		private void UseProxyServerRadioButtonCheckedChanged(object sender, System.EventArgs e)
		{
			if(m_ProcessEvents)
			{
				RadioButton radioButton = (RadioButton) sender;
				// Checking the proxy button runs the setter, which unchecks the capture buttons
				// with events suppressed, so their handlers do nothing.
				UseProxyServer = radioButton.Checked;
				ValidateListeningPort();
				ValidateRemoteServerIPAddressForPacketCapture();
			}
		}
		

		/// <summary>
		/// The localhost warning applies only in capture modes; in proxy mode any earlier warning
		/// is cleared.
		/// </summary>
		private void ValidateRemoteServerIPAddressForPacketCapture()
		{
			string address = RemoteServerIPAddress;

			if(UseWinPcap || UseRawSockets)
			{
				if(IsLocalHost(address))
				{
					ErrorProvider.SetError(RemoteServerTextBox, 
						"Cannot capture packets sent to a server on the local machine.");
				}
				else
				{
					ErrorProvider.SetError(RemoteServerTextBox, 
						string.Empty);
				}
			}
			else
			{
				ErrorProvider.SetError(RemoteServerTextBox, 
					string.Empty);
			}
		}

		private static bool IsLocalHost(string address)
		{
			bool isLocalHost = false;

			address = address.Trim();

			if("127.0.0.1" == address || 
				string.Compare("localhost",
				address, true, 
				CultureInfo.InvariantCulture) == 0)
			{
				isLocalHost = true;
			}

			return isLocalHost;
		}

		/// <summary>
		/// None of the Validating handlers sets e.Cancel, so an invalid entry shows an icon but the
		/// focus still moves on.
		/// </summary>
		private void RemoteServerTextBoxValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(UseWinPcap || UseRawSockets)
			{
				ValidateRemoteServerIPAddressForPacketCapture();
			}
		}
		private void ListeningPortTextBoxValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ValidateListeningPort();
		}

		private void RemoteServerPortTextBoxValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ValidateRemoteServerPort();
		}

		/// <summary>
		/// Any text Convert.ToInt32 accepts in base 10 counts as valid, so "-5" and "70000" pass;
		/// only unparsable or overflowing text fails.
		/// </summary>
		private static bool IsValidPort(string portText)
		{
			bool isValid = false;
			
			try
			{
				Convert.ToInt32(portText, 10);
				isValid = true;
			}
			catch(ArgumentOutOfRangeException)
			{
			}
			catch(FormatException)
			{
			}
			catch(OverflowException)
			{
			}

			return isValid;
		}

		/// <summary>
		/// The listening port is checked only in proxy mode; in the other modes the box is disabled
		/// and its error is cleared.
		/// </summary>
		private void ValidateListeningPort()
		{
			if(UseProxyServer)
			{
				if(IsValidPort(ListeningPortTextBox.Text))
				{
					ErrorProvider.SetError(ListeningPortTextBox, string.Empty);
				}
				else
				{
					ErrorProvider.SetError(
						ListeningPortTextBox, 
						"Invalid proxy server listening port.");
				}
			}
			else
			{
				ErrorProvider.SetError(ListeningPortTextBox, 
					string.Empty);
			}
		}

		private void ValidateRemoteServerPort()
		{
			if(IsValidPort(RemoteServerPortTextBox.Text))
			{
				ErrorProvider.SetError(RemoteServerPortTextBox, 
					string.Empty);
			}
			else
			{
				ErrorProvider.SetError(
					RemoteServerPortTextBox, 
					"Invalid remote server port.");
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is disposed only on an explicit Dispose, not when called from a
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			OKFormButton = new System.Windows.Forms.Button();
			UseProxyServerRadioButton = new System.Windows.Forms.RadioButton();
			PacketCaptureSettingsGroupBox = new System.Windows.Forms.GroupBox();
			CancelFormButton = new System.Windows.Forms.Button();
			NetworkInterfaceComboBox = new System.Windows.Forms.ComboBox();
			RemoteServerPortTextBox = new System.Windows.Forms.TextBox();
			ListeningPortTextBox = new System.Windows.Forms.TextBox();
			RemoteServerTextBox = new System.Windows.Forms.TextBox();
			ProxyPortLabel = new System.Windows.Forms.Label();
			NetworkInterfaceLabel = new System.Windows.Forms.Label();
			ProxyServerSettingsGroupBox = new System.Windows.Forms.GroupBox();
			RemoteServerSettingsGroupBox = new System.Windows.Forms.GroupBox();
			UseWinPcapRadioButton = new System.Windows.Forms.RadioButton();
			UseRawSocketsRadioButton = new System.Windows.Forms.RadioButton();
			RemoteServerPortLabel = new System.Windows.Forms.Label();
			ErrorProvider = new System.Windows.Forms.ErrorProvider();
			RemoteServerIPAddressLabel = new System.Windows.Forms.Label();
			PacketCaptureSettingsGroupBox.SuspendLayout();
			ProxyServerSettingsGroupBox.SuspendLayout();
			RemoteServerSettingsGroupBox.SuspendLayout();
			SuspendLayout();
			// 
			// OKFormButton
			// 
			OKFormButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			OKFormButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			OKFormButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			OKFormButton.Location = new System.Drawing.Point(344, 272);
			OKFormButton.Name = "OKFormButton";
			OKFormButton.Size = new System.Drawing.Size(56, 24);
			OKFormButton.TabIndex = 13;
			OKFormButton.Text = "OK";
			OKFormButton.Click += new System.EventHandler(OKFormButtonClick);
			// 
			// UseProxyServerRadioButton
			// 
			UseProxyServerRadioButton.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			UseProxyServerRadioButton.Checked = true;
			UseProxyServerRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			UseProxyServerRadioButton.Location = new System.Drawing.Point(8, 24);
			UseProxyServerRadioButton.Name = "UseProxyServerRadioButton";
			UseProxyServerRadioButton.Size = new System.Drawing.Size(128, 16);
			UseProxyServerRadioButton.TabIndex = 1;
			UseProxyServerRadioButton.TabStop = true;
			UseProxyServerRadioButton.Text = "Use Proxy Server:";
			UseProxyServerRadioButton.CheckedChanged += new System.EventHandler(UseProxyServerRadioButtonCheckedChanged);
			// 
			// PacketCaptureSettingsGroupBox
			// 
			PacketCaptureSettingsGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			PacketCaptureSettingsGroupBox.Controls.Add(UseRawSocketsRadioButton);
			PacketCaptureSettingsGroupBox.Controls.Add(NetworkInterfaceComboBox);
			PacketCaptureSettingsGroupBox.Controls.Add(NetworkInterfaceLabel);
			PacketCaptureSettingsGroupBox.Controls.Add(UseWinPcapRadioButton);
			PacketCaptureSettingsGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			PacketCaptureSettingsGroupBox.Location = new System.Drawing.Point(0, 96);
			PacketCaptureSettingsGroupBox.Name = "PacketCaptureSettingsGroupBox";
			PacketCaptureSettingsGroupBox.Size = new System.Drawing.Size(472, 80);
			PacketCaptureSettingsGroupBox.TabIndex = 4;
			PacketCaptureSettingsGroupBox.TabStop = false;
			PacketCaptureSettingsGroupBox.Text = "Packet Capture Settings";
			// 
			// CancelFormButton
			// 
			CancelFormButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			CancelFormButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			CancelFormButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			CancelFormButton.Location = new System.Drawing.Point(408, 272);
			CancelFormButton.Name = "CancelFormButton";
			CancelFormButton.Size = new System.Drawing.Size(56, 24);
			CancelFormButton.TabIndex = 14;
			CancelFormButton.Text = "Cancel";
			CancelFormButton.Click += new System.EventHandler(CancelFormButtonClick);
			// 
			// NetworkInterfaceComboBox
			// 
			NetworkInterfaceComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			NetworkInterfaceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			NetworkInterfaceComboBox.Enabled = false;
			NetworkInterfaceComboBox.Location = new System.Drawing.Point(120, 50);
			NetworkInterfaceComboBox.Name = "NetworkInterfaceComboBox";
			NetworkInterfaceComboBox.Size = new System.Drawing.Size(328, 21);
			NetworkInterfaceComboBox.TabIndex = 7;
			// 
			// RemoteServerPortTextBox
			// 
			RemoteServerPortTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			RemoteServerPortTextBox.Location = new System.Drawing.Point(120, 48);
			RemoteServerPortTextBox.Name = "RemoteServerPortTextBox";
			RemoteServerPortTextBox.Size = new System.Drawing.Size(328, 21);
			RemoteServerPortTextBox.TabIndex = 12;
			RemoteServerPortTextBox.Text = "80";
			RemoteServerPortTextBox.Validating += new CancelEventHandler(RemoteServerPortTextBoxValidating);
			// 
			// ListeningPortTextBox
			// 
			ListeningPortTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			ListeningPortTextBox.Location = new System.Drawing.Point(120, 48);
			ListeningPortTextBox.Name = "ListeningPortTextBox";
			ListeningPortTextBox.Size = new System.Drawing.Size(328, 21);
			ListeningPortTextBox.TabIndex = 3;
			ListeningPortTextBox.Text = "7001";
			ListeningPortTextBox.Validating += new System.ComponentModel.CancelEventHandler(ListeningPortTextBoxValidating);
			// 
			// RemoteServerTextBox
			// 
			RemoteServerTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			RemoteServerTextBox.Location = new System.Drawing.Point(120, 26);
			RemoteServerTextBox.Name = "RemoteServerTextBox";
			RemoteServerTextBox.Size = new System.Drawing.Size(328, 21);
			RemoteServerTextBox.TabIndex = 10;
			RemoteServerTextBox.Text = "localhost";
			RemoteServerTextBox.Validating += new System.ComponentModel.CancelEventHandler(RemoteServerTextBoxValidating);
			// 
			// ProxyPortLabel
			// 
			ProxyPortLabel.Location = new System.Drawing.Point(8, 48);
			ProxyPortLabel.Name = "ProxyPortLabel";
			ProxyPortLabel.Size = new System.Drawing.Size(80, 16);
			ProxyPortLabel.TabIndex = 2;
			ProxyPortLabel.Text = "Listen On Port:";
			// 
			// NetworkInterfaceLabel
			// 
			NetworkInterfaceLabel.Location = new System.Drawing.Point(8, 48);
			NetworkInterfaceLabel.Name = "NetworkInterfaceLabel";
			NetworkInterfaceLabel.Size = new System.Drawing.Size(80, 16);
			NetworkInterfaceLabel.TabIndex = 6;
			NetworkInterfaceLabel.Text = "Interface:";
			// 
			// ProxyServerSettingsGroupBox
			// 
			ProxyServerSettingsGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			ProxyServerSettingsGroupBox.Controls.Add(UseProxyServerRadioButton);
			ProxyServerSettingsGroupBox.Controls.Add(ListeningPortTextBox);
			ProxyServerSettingsGroupBox.Controls.Add(ProxyPortLabel);
			ProxyServerSettingsGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			ProxyServerSettingsGroupBox.Location = new System.Drawing.Point(0, 8);
			ProxyServerSettingsGroupBox.Name = "ProxyServerSettingsGroupBox";
			ProxyServerSettingsGroupBox.Size = new System.Drawing.Size(472, 80);
			ProxyServerSettingsGroupBox.TabIndex = 0;
			ProxyServerSettingsGroupBox.TabStop = false;
			ProxyServerSettingsGroupBox.Text = "Proxy Server Settings";
			// 
			// RemoteServerSettingsGroupBox
			// 
			RemoteServerSettingsGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			RemoteServerSettingsGroupBox.Controls.Add(RemoteServerPortTextBox);
			RemoteServerSettingsGroupBox.Controls.Add(RemoteServerPortLabel);
			RemoteServerSettingsGroupBox.Controls.Add(RemoteServerTextBox);
			RemoteServerSettingsGroupBox.Controls.Add(RemoteServerIPAddressLabel);
			RemoteServerSettingsGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			RemoteServerSettingsGroupBox.Location = new System.Drawing.Point(0, 184);
			RemoteServerSettingsGroupBox.Name = "RemoteServerSettingsGroupBox";
			RemoteServerSettingsGroupBox.Size = new System.Drawing.Size(472, 80);
			RemoteServerSettingsGroupBox.TabIndex = 8;
			RemoteServerSettingsGroupBox.TabStop = false;
			RemoteServerSettingsGroupBox.Text = "Remote Server Settings";
			// 
			// UseWinPcapRadioButton
			// 
			UseWinPcapRadioButton.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			UseWinPcapRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			UseWinPcapRadioButton.Location = new System.Drawing.Point(8, 24);
			UseWinPcapRadioButton.Name = "UseWinPcapRadioButton";
			UseWinPcapRadioButton.Size = new System.Drawing.Size(128, 16);
			UseWinPcapRadioButton.TabIndex = 5;
			UseWinPcapRadioButton.Text = "Use WinPcap:";
			UseWinPcapRadioButton.CheckedChanged += new System.EventHandler(UseWinPcapRadioButtonCheckedChanged);
			// 
			// UseRawSocketsRadioButton
			// 
			UseRawSocketsRadioButton.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			UseRawSocketsRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			UseRawSocketsRadioButton.Location = new System.Drawing.Point(232, 24);
			UseRawSocketsRadioButton.Name = "UseRawSocketsRadioButton";
			UseRawSocketsRadioButton.Size = new System.Drawing.Size(128, 16);
			UseRawSocketsRadioButton.TabIndex = 8;
			UseRawSocketsRadioButton.Text = "Use Raw Sockets:";
			UseRawSocketsRadioButton.CheckedChanged += new System.EventHandler(UseRawSocketsRadioButtonCheckedChanged);
			// 
			// RemoteServerPortLabel
			// 
			RemoteServerPortLabel.Location = new System.Drawing.Point(8, 48);
			RemoteServerPortLabel.Name = "RemoteServerPortLabel";
			RemoteServerPortLabel.Size = new System.Drawing.Size(104, 16);
			RemoteServerPortLabel.TabIndex = 11;
			RemoteServerPortLabel.Text = "Remote Port:";
			// 
			// ErrorProvider
			// 
			ErrorProvider.ContainerControl = this;
			// 
			// RemoteServerIPAddressLabel
			// 
			RemoteServerIPAddressLabel.Location = new System.Drawing.Point(8, 24);
			RemoteServerIPAddressLabel.Name = "RemoteServerIPAddressLabel";
			RemoteServerIPAddressLabel.Size = new System.Drawing.Size(104, 16);
			RemoteServerIPAddressLabel.TabIndex = 9;
			RemoteServerIPAddressLabel.Text = "Remote Server:";
			// 
			// SettingsForm
			// 
			AcceptButton = OKFormButton;
			AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			CancelButton = CancelFormButton;
			ClientSize = new System.Drawing.Size(472, 306);
			Controls.Add(PacketCaptureSettingsGroupBox);
			Controls.Add(ProxyServerSettingsGroupBox);
			Controls.Add(RemoteServerSettingsGroupBox);
			Controls.Add(CancelFormButton);
			Controls.Add(OKFormButton);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(480, 330);
			Name = "SettingsForm";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Settings";
			PacketCaptureSettingsGroupBox.ResumeLayout(false);
			ProxyServerSettingsGroupBox.ResumeLayout(false);
			RemoteServerSettingsGroupBox.ResumeLayout(false);
			ResumeLayout(false);
		}
		#endregion
	}
}
