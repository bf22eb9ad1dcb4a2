/*
 * Lets the user pick an image set from a server, then writes the chosen host, port and set name
 * back into the properties object when the dialog closes with OK. The constructor adds host, port
 * and status items to the status strip. Shown discovers hosts if none is set, starts a connection
 * and splits the stored image set path into RootFolder and a file name to reselect.
 * updateConnection connects on a worker thread through connectAsync. connectCallback reports the
 * outcome through setConnectionStatusSafely, which reloads the list. Each assignment that changes
 * RootFolder also rebuilds the list through updateListView, and lastHost and lastPort decide
 * whether an edit needs a new connection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Drawing;

using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Globalization;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Properties;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Design
{
    internal partial class EditForm : Form
	{
		/// <summary>
		/// Host and port text of the latest connection attempt; updateConnection compares them with
		/// the controls to detect edits, and connectAsync reads them on the worker thread.
		/// </summary>
		private string lastHost = string.Empty;
		private string lastPort = string.Empty;
		/// <summary>
		/// Port text used by the last discovery; comboHost_DropDown rediscovers only when the port
		/// text differs, and clearing it forces the next drop-down to rediscover.
		/// </summary>
		private string lastDiscoverPort = string.Empty;
		/// <summary>
		/// Starts empty, so the constructor's RootFolder assignment counts as a change to "\Sets\"
		/// and builds the first listing.
		/// </summary>
		private string rootFolder = string.Empty;
		/// <summary>
		/// Name of the file item to reselect each time the list is rebuilt; cleared whenever the
		/// user moves to another folder.
		/// </summary>
		private string lastSelectedAlias = string.Empty;
        private DirectSmileProperties properties;
        
        /// <summary>
        /// Replaced on every reconnect; connectCallback compares its async state with this field to
        /// ignore results from attempts that were replaced or cancelled.
        /// </summary>
        DSConnection connection;

        internal EditForm(DirectSmileProperties properties)
        {
            InitializeComponent();
			// Escape now clicks Cancel; ProcessCmdKey first gets a chance to restore an invalid
			// port.
			CancelButton = btnCancel;

			// Localize controls
			btnOpen.Text = GlobalizationTool.GetLocalizedString("Open");
			btnCancel.Text = GlobalizationTool.GetLocalizedString("Cancel");

			// Setup status strip
			this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.labelHost, this.comboHost, this.labelPort, this.textPort, this.labelStatus, this.labelConnectionText, btnConnectionRefresh, btnConnectionCancel });

			btnConnectionCancel.ToolTipText = GlobalizationTool.GetLocalizedString("ConnectionCancel");
			btnConnectionCancel.ImageTransparentColor = Color.Magenta;
			btnConnectionCancel.Image = Properties.Resources.ConnectionCancel;
			btnConnectionCancel.Click += new EventHandler(btnConnectionCancel_Click);

			btnConnectionRefresh.ToolTipText = GlobalizationTool.GetLocalizedString("ConnectionRefresh");
			btnConnectionRefresh.ImageTransparentColor = Color.Magenta;
			btnConnectionRefresh.Image = Properties.Resources.ConnectionRefresh;
			btnConnectionRefresh.Click += new EventHandler(btnConnectionRefresh_Click);

            // Kept so that EditForm_FormClosed can write the user's choices back.
            this.properties = properties;

			textPort.Text = properties.Port;
			textPort.KeyPress += new KeyPressEventHandler(textPort_KeyPress);
			textPort.TextChanged += new EventHandler(textPort_TextChanged);
			textPort.Validated += new EventHandler(textPort_Validated);
			textPort.Validating += new System.ComponentModel.CancelEventHandler(textPort_Validating);
			textPort.Margin = new Padding(0, 4, 0, 4);
			textPort.Size = new Size(32, textPort.Size.Height);
            
			comboHost.Text = properties.Host;
			comboHost.KeyPress += new KeyPressEventHandler(comboHost_KeyPress);
			comboHost.Validated += new EventHandler(comboHost_Validated);
			comboHost.SelectedIndexChanged += new EventHandler(comboHost_SelectedIndexChanged);
			comboHost.Size = new Size(175, comboHost.Size.Height);
			comboHost.DropDown += new EventHandler(comboHost_DropDown);

			// Padding is a struct, so the copy is changed and then assigned to each label to push
			// the labels down by 4 pixels.
			Padding padding = labelHost.Margin;
			padding.Bottom += 4;
			labelHost.Margin = padding;
			labelPort.Margin = padding;
			labelStatus.Margin = padding;
			labelConnectionText.Margin = padding;

            labelHost.Text = GlobalizationTool.GetLocalizedString("LabelHost");
            labelPort.Text = "   " + GlobalizationTool.GetLocalizedString("LabelPort");
            labelStatus.Text = "   " + GlobalizationTool.GetLocalizedString("LabelStatus");
            labelStatus.AutoToolTip = false;

			// Setting the strip's left padding from listView.Left lines up the first strip item
			// with the list below it.
			statusStrip1.Padding = new Padding(listView.Left - 2, statusStrip1.Padding.Top, statusStrip1.Padding.Right, statusStrip1.Padding.Bottom);
			statusStrip1.ShowItemToolTips = true;

			imageList.ColorDepth = ColorDepth.Depth24Bit;
			// Matches the 92x92 tiles drawn in updateListView.
			imageList.ImageSize = new Size(92, 92);
			listView.LargeImageList = imageList;

			// The empty value becomes "\Sets\". No connection exists yet, so the resulting list
			// update only clears the list.
			RootFolder = string.Empty;
		}


        void EditForm_Shown(object sender, EventArgs e)
        {
			// With no configured host, servers are discovered before connecting. Update() repaints
			// the Broadcasting status first, because discovery blocks the UI thread. The first
			// server found is then selected.
			string host = comboHost.Text;
			if (host.Length == 0) {
				setConnectionStatus(ConnectionStatus.Broadcasting, string.Empty);
				Update();
				discover(IPAddress.Broadcast);
				if (comboHost.Items.Count > 0) {
					comboHost.SelectedIndex = 0;
					host = comboHost.Text;
				}
			}

			// The connection runs on a worker thread, so it is usually not ready yet. The listing
			// built for the new RootFolder stays empty until connectCallback reports a status and
			// reloads it.
			updateConnection();

			string imageSetPath = properties.ImageSet;
			string rootPath = string.Empty;
			
			// Example: "\Sets\Summer\Beach" splits into [Sets, Summer, Beach], so
			// lastSelectedAlias is "Beach" and RootFolder is "\Sets\Summer\". An empty ImageSet
			// leaves RootFolder at "\Sets\".
			string[] pathItems = imageSetPath.Split(new char[] {'\\'}, StringSplitOptions.RemoveEmptyEntries);
			int itemCount = pathItems.GetLength(0);
		
			if (itemCount >= 1) {
				lastSelectedAlias = pathItems[itemCount - 1];

				for (int i = 0; i < (itemCount - 1); i++ ) {
					rootPath += @"\" + pathItems[i];
				}

				RootFolder = rootPath + @"\";
			}
		}


        public string RootFolder {
            get { return rootFolder; }
            // An empty value maps to the "\Sets\" root. The list is reloaded only when the folder
            // really changes, and the reload is marshalled to the UI thread when the setter runs
            // on a worker thread.
            set {
				string root = value;
				if (root.Length == 0) {
					root = @"\Sets\";
				}
				if (rootFolder != root) {
                    rootFolder = root;
                    if (this.InvokeRequired) {
                        this.Invoke(new UpdateListView(updateListView));
                    } else {
                        updateListView();
                    }
                }
            }
        }


        /// <summary>
        /// Non-empty only when exactly one item is selected and it is a file; a selected folder
        /// yields an empty alias.
        /// </summary>
        public string ImageSetAlias
        {
			get
			{
				string alias = string.Empty;
				if (listView.SelectedItems.Count == 1)
				{
					FileElement fileElement = listView.SelectedItems[0].Tag as FileElement;
					if (fileElement != null)
						alias = fileElement.Alias;
				}
				return alias;
			}
        }


		/// <summary>
		/// Runs synchronously on the UI thread with a wait cursor. If the port text is not a
		/// number, the host list stays empty. A HostUnreachable socket error on broadcast retries
		/// once with loopback. Any other error is shown and clears lastDiscoverPort, so the next
		/// drop-down tries again.
		/// </summary>
		private void discover(IPAddress destAddress)
		{
			lastDiscoverPort = textPort.Text;
			comboHost.Items.Clear();
			this.Cursor = Cursors.WaitCursor;
			try {
				int port = 0;
				if (int.TryParse(textPort.Text, out port)) {
					List<IPEndPoint> result = DSConnection.SendDiscover(destAddress, port);
					comboHost.Items.Clear();
					foreach (IPEndPoint endPoint in result) {
						comboHost.Items.Add(new DSServer(endPoint));
					}
				}
			} catch (Exception ex) {
				if (destAddress == IPAddress.Broadcast && ex is SocketException && ((SocketException)ex).SocketErrorCode == SocketError.HostUnreachable) {
					discover(IPAddress.Loopback);
				} else {
					MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					lastDiscoverPort = string.Empty;
				}
			}
			this.Cursor = Cursors.Default;
		}


		/// <summary>
		/// Runs on a worker thread. If the host is empty or the port does not parse, nothing is
		/// called and the callback later reports Disconnected.
		/// </summary>
		private void connectAsync()
		{
			int port = 0;
			if (lastHost.Length > 0 && int.TryParse(lastPort, out port)) {
				connection.Connect(lastHost, port);
			}
		}

		private void setConnectionStatusSafely(ConnectionStatus status)
		{
			setConnectionStatusSafely(status, string.Empty);
		}


		/// <summary>
		/// Invoke blocks the worker until the UI thread has applied the status. The list is
		/// reloaded only for the final states Connected, Disconnected and ConnectionFailed, not
		/// while broadcasting or connecting.
		/// </summary>
		private void setConnectionStatusSafely(ConnectionStatus status, string toolTip)
		{
			if (this.InvokeRequired) {
				this.Invoke(new SetConnectionStatus(setConnectionStatus), new object[] { status, toolTip });
				if (status != ConnectionStatus.Broadcasting && status != ConnectionStatus.Connecting) {
					this.Invoke(new UpdateListView(updateListView));
				}
			} else {
				setConnectionStatus(status, toolTip);
				if (status != ConnectionStatus.Broadcasting && status != ConnectionStatus.Connecting) {
					updateListView();
				}
			}
		}


        /// <summary>
        /// The status label text is looked up by the enum name. While broadcasting or connecting,
        /// refresh is hidden and the host, port and list controls are disabled. Cancel shows only
        /// while connecting.
        /// </summary>
        private void setConnectionStatus(ConnectionStatus status, string toolTip)
        {
			labelConnectionText.Text = GlobalizationTool.GetLocalizedString(status.ToString());
            labelConnectionText.ToolTipText = toolTip;

			bool working = (status == ConnectionStatus.Broadcasting || status == ConnectionStatus.Connecting);
            btnConnectionRefresh.Available = !working;
            btnConnectionCancel.Available = (status == ConnectionStatus.Connecting);
            labelError.Visible = false;
			enableControls(!working);
        }

        /// <summary>
        /// The field is cleared before Disconnect, so any pending callback for the old connection
        /// no longer matches and is ignored.
        /// </summary>
        private void disposeConnection()
        {
			DSConnection oldConnection = connection;
            connection = null;
			if (oldConnection != null) {
				oldConnection.Disconnect();
			}
        }

		private void enableControls(bool enable)
		{
			comboHost.Enabled = enable;
			textPort.Enabled = enable;
			listView.Enabled = enable;
			updateUI();
		}

        /// <summary>
        /// Reconnects when there is no connection, it is not connected, or the host or port text
        /// has changed since the last attempt.
        /// </summary>
        private void updateConnection()
		{

				if (connection == null || !connection.Connected || lastHost != comboHost.Text || lastPort != textPort.Text) {
					disposeConnection();
					setConnectionStatusSafely(ConnectionStatus.Connecting);
					try {

                        // Host and port are recorded before the asynchronous call because
                        // connectAsync reads them.
                        connection = new DSConnection(this);

						lastPort = textPort.Text;
						lastHost = comboHost.Text;

						ConnectAsync call = new ConnectAsync(connectAsync);
						// The connection object is passed as the async state so connectCallback
						// can tell whether this attempt is still the current one.
						call.BeginInvoke(connectCallback, connection);
						
					} catch (Exception ex) {
						setConnectionStatusSafely(ConnectionStatus.ConnectionFailed, ex.Message);
					}
				}

		}


        /// <summary>
        /// Runs on a worker thread. A stale attempt has its EndInvoke swallowed and changes
        /// nothing. For the current attempt, EndInvoke rethrows any connect exception, which
        /// becomes ConnectionFailed with the message as tooltip, and updateListView then shows that
        /// message in labelError.
        /// </summary>
        private void connectCallback(IAsyncResult ar)
        {
            try {
				DSConnection call = (DSConnection)ar.AsyncState;
                if (call != connection) {
					try {
						((ConnectAsync)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate).EndInvoke(ar);
					} catch (Exception) {
					}
					return;
				}
				ConnectAsync caller = (ConnectAsync)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
				caller.EndInvoke(ar);

				setConnectionStatusSafely(connection != null && connection.Connected ? ConnectionStatus.Connected : ConnectionStatus.Disconnected);
                
			} catch (Exception ex) {
                // Connection has been invalidated
				setConnectionStatusSafely(ConnectionStatus.ConnectionFailed, ex.Message);
            }
		}

		
		#region Connection
		/// <summary>
		/// Clearing lastDiscoverPort makes the next drop-down rediscover. The button reconnects
		/// when disconnected, or otherwise just reloads the current folder.
		/// </summary>
		private void btnConnectionRefresh_Click(object sender, EventArgs e)
		{		
			lastDiscoverPort = string.Empty;
			if (connection == null || !connection.Connected) {
				updateConnection();
			} else {
				updateListView();
			}
		}


		/// <summary>
		/// After disposeConnection, connection is null, so the pending connect callback is treated
		/// as stale.
		/// </summary>
		private void btnConnectionCancel_Click(object sender, EventArgs e)
		{
			disposeConnection();
			setConnectionStatusSafely(ConnectionStatus.Disconnected);
		}
		#endregion

		
		#region Port input validation
		/// <summary>
		/// A valid port is a number from 1 to IPEndPoint.MaxPort (65535). Empty, non-numeric or
		/// overflowing text fails to parse and returns false.
		/// </summary>
		private bool validatePort()
		{
			bool result = true;
			try {
				int value = int.Parse(textPort.Text);
				if (value < 1 || value > IPEndPoint.MaxPort) {
					result = false;
				}
			} catch (Exception) {
				result = false;
			}
			return result;
		}


		/// <summary>
		/// Cancelling keeps focus in the port box until the value is valid. btnCancel has
		/// CausesValidation off, so Cancel still works.
		/// </summary>
		private void textPort_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!validatePort()) {
				e.Cancel = true;
				textPort.Select(0, textPort.Text.Length);
				errorProvider1.SetError(textPort.TextBox, GlobalizationTool.GetLocalizedString("InvalidPortNumber"));
			} else {
				errorProvider1.Clear();
			}
		}


		/// <summary>
		/// A port change returns to the root folder with no selection and reconnects. Because
		/// Disconnect runs first, a resulting listing shows an empty list until the new connection
		/// reports in.
		/// </summary>
		private void textPort_Validated(object sender, EventArgs e)
		{
			if (lastPort != textPort.Text) {
				if (connection != null) {
					connection.Disconnect();
				}
				lastSelectedAlias = string.Empty;
				RootFolder = string.Empty;
				updateConnection();
			}
		}

		/// <summary>
		/// When Escape reaches the form while the port box is active and holds invalid text, the
		/// last used port is restored before normal Escape handling runs.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (msg.Msg == 0x100 && keyData == Keys.Escape && this.ActiveControl == textPort.TextBox) {
				if (!validatePort()) {
					textPort.Text = lastPort;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}


		/// <summary>
		/// Moving focus to the list triggers the port box's validation events.
		/// </summary>
		private void textPort_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r') {
				this.ActiveControl = listView;
			}
		}


		private void comboHost_KeyPress(object sender, KeyPressEventArgs e) {
			if (e.KeyChar == '\r') {
				this.ActiveControl = listView;
			}
		}


		/// <summary>
		/// Unlike a port change, a host change keeps the current folder and selection.
		/// </summary>
		private void comboHost_Validated(object sender, EventArgs e) {
			if (lastHost != comboHost.Text) {
				if (connection != null) {
					connection.Disconnect();
				}
				updateConnection();
			}
		}


		/// <summary>
		/// Moving focus away validates the combo, so a picked server reaches comboHost_Validated.
		/// </summary>
		private void comboHost_SelectedIndexChanged(object sender, EventArgs e) {
			this.ActiveControl = listView;
		}


		/// <summary>
		/// Gives live feedback only; blocking focus is left to textPort_Validating.
		/// </summary>
		private void textPort_TextChanged(object sender, EventArgs e)
		{
			if (!validatePort()) {
				textPort.Select(0, textPort.Text.Length);
				errorProvider1.SetError(textPort.TextBox, GlobalizationTool.GetLocalizedString("InvalidPortNumber"));
			} else {
				errorProvider1.Clear();
			}
		}
        #endregion
		

		#region ListView
		/// <summary>
		/// When disconnected, shows the status and its tooltip as a sentence in labelError, adding
		/// a final period if needed. When connected, fetches the folder listing synchronously on
		/// the UI thread.
		/// </summary>
		private void updateListView()
		{
				labelError.Visible = false;
			
			if (connection == null || !connection.Connected) {
				listView.Items.Clear();
				string toolTip = labelConnectionText.ToolTipText;
				if (toolTip != null && toolTip.Length > 0) {
					labelError.Text = labelConnectionText.Text + "; " + toolTip;
					if (!labelError.Text.EndsWith(".")) {
						labelError.Text = labelError.Text + ".";
					}
					labelError.Visible = true;
				}
			} else {
					
                listView.BeginUpdate();
				listView.Items.Clear();
				imageList.Images.Clear();
                TemplateRequest request = new TemplateRequest(RootFolder);
                TemplateResponse response = null;
                try{
                    response = connection.SendTemplateRequest(request);

				} catch (Exception ex){
                    listView.EndUpdate();
                    connection.Disconnect();
                    setConnectionStatusSafely(ConnectionStatus.ConnectionFailed, ex.Message);
                    return;
				}

				// Inside a subfolder ("\Sets\" is 6 characters), a non-OK status resets to the
				// root, and the setter reloads it. At the root, the response is listed anyway.
				if (RootFolder.Length > 6 && response.Status != "OK") {
                    listView.EndUpdate();
					RootFolder = string.Empty;
					return;
				}
                // Folders come first, then files. Setting ImageIndex to item.Index works because
                // both lists were cleared and each item adds exactly one image in the same order.
                foreach (SubFolderElement subFolderElement in response.SubFolders) {
					ListViewItem item = listView.Items.Add(subFolderElement.ToString());
					item.Tag = subFolderElement;
					Image image = Properties.Resources.SubFolder;
					// The element text is treated as a base64 image; decode or draw errors are
					// ignored and leave the plain icon.
					if (subFolderElement.Xml.InnerText.Length > 0) {
						try {
							overlayThumbnail(image, subFolderElement.Xml.InnerText);
						} catch (Exception) {
						}
					}
					imageList.Images.Add(image);
					item.ImageIndex = item.Index;
				}
				foreach (FileElement fileElement in response.Files) {
					ListViewItem item = listView.Items.Add(fileElement.ToString());
					item.Tag = fileElement;
					if (fileElement.ToString() == lastSelectedAlias) {
						item.Selected = true;
					}
					// Blank white tile with a light grey 1-pixel border, the same size as the
					// ImageList images.
					Rectangle imageRectangle = new Rectangle(0, 0, 92, 92);
					Image image = new Bitmap(imageRectangle.Width, imageRectangle.Height);
					Graphics g = Graphics.FromImage(image);
					g.FillRectangle(Brushes.White, imageRectangle);
					Pen p = new Pen(Brushes.LightGray);
					g.DrawRectangle(p, 0, 0, imageRectangle.Width - 1, imageRectangle.Height - 1);
					p.Dispose();
					g.Dispose();
					if (fileElement.Xml.InnerText.Length > 0) {
						try {
							overlayThumbnail(image, fileElement.Xml.InnerText);
							// Don't render not-a set icon for image sets
						} catch (Exception) {
						}
					} else {
						// Render Direct Smile logo
						g = Graphics.FromImage(image);
						g.DrawImage(Properties.Resources.DirectSmile_64x64, 14, 15);
						g.Dispose();
					}
					imageList.Images.Add(image);
					item.ImageIndex = item.Index;
				}
				listView.EndUpdate();
				this.ActiveControl = listView;
			}
			updateUI();
		}
		
		/// <summary>
		/// Fits the preview into the tile, inset 5 pixels left and right and 10 top and bottom,
		/// keeping its aspect ratio and centring it. Example: a 92x92 tile gives an 82x72 area. A
		/// 200x100 preview has scales 0.41 and 0.72, so it uses 0.41 and draws 82x41 at (5, 25.5).
		/// </summary>
		private void overlayThumbnail(Image thumbImage, string xml)
		{
			byte[] bytes = Convert.FromBase64String(xml);
			System.IO.MemoryStream stream = new System.IO.MemoryStream(bytes);
			Image preview = Image.FromStream(stream);
			RectangleF imageRect = new RectangleF(5, 10, thumbImage.Width - 10, thumbImage.Height - 20);
			float widthScale = imageRect.Width / preview.Width;
			float heightScale = imageRect.Height / preview.Height;
			SizeF thumbnailSize = new SizeF(Math.Min(widthScale, heightScale) * preview.Width, Math.Min(widthScale, heightScale) * preview.Height);
			PointF offset = new PointF((imageRect.Width - thumbnailSize.Width) / 2, (imageRect.Height - thumbnailSize.Height) / 2);
			Graphics g = Graphics.FromImage(thumbImage);
			g.DrawImage(preview, offset.X + imageRect.X, offset.Y + imageRect.Y, thumbnailSize.Width, thumbnailSize.Height);
			g.Dispose();
			preview.Dispose();
			stream.Dispose();
		}
		#endregion


        #region EditForm events
		private void EditForm_Click(object sender, EventArgs e)
		{
			this.ActiveControl = listView;
		}


        private void EditForm_FormClosed(object sender, FormClosedEventArgs e)
        {
			// Runs on every close. ConnectionRefreshNeeded is set even when the dialog is
			// cancelled.
			disposeConnection();

			// Force a server connection update if select a different image set
			properties.ConnectionRefreshNeeded = true;
			
			if (this.DialogResult == DialogResult.OK) {
				
				// An invalid port keeps the previous value, while the host is always saved.
				// ImageSet becomes the selected file's Name, or empty when no file is selected.
				if (validatePort()) {
					properties.Port = textPort.Text;
				}
				properties.Host = comboHost.Text;
				string newImageSet = string.Empty;
				if (listView.SelectedItems.Count == 1) {
					FileElement fileElement = listView.SelectedItems[0].Tag as FileElement;
					if (fileElement != null) {
						newImageSet = fileElement.Name;
					}

				}
			
				properties.ImageSet = newImageSet;
				properties.BackgroundImageSize = System.Drawing.Size.Empty;
		
			}
        }
        #endregion


        #region Browsing events

        private void listView_DoubleClick(object sender, EventArgs e)
		{
			openFileOrFolder();
		}


		private void btnOpen_Click(object sender, EventArgs e)
		{
			openFileOrFolder();
		}


		/// <summary>
		/// A selected folder opens by appending its alias and a backslash. A selected file closes
		/// the dialog with OK, but only if it has a non-empty alias.
		/// </summary>
		private void openFileOrFolder()
		{
			if (listView.SelectedItems.Count == 1) {
				SubFolderElement subFolderElement = listView.SelectedItems[0].Tag as SubFolderElement;
				if (subFolderElement != null) {
					lastSelectedAlias = string.Empty;
					RootFolder = RootFolder + subFolderElement.Alias + @"\";
				} else {
					if (ImageSetAlias.Length > 0) {
						this.DialogResult = DialogResult.OK;
						this.Close();
					}
				}
			}
		}


		/// <summary>
		/// Example: "\Sets\Summer\" splits into [Sets, Summer] and becomes "\Sets\". updateUI
		/// disables the button at the root.
		/// </summary>
		private void btnUpOneLevel_Click(object sender, EventArgs e)
		{
			string parentFolder = string.Empty;
			string[] pathComponents = RootFolder.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < pathComponents.GetLength(0) - 1; i++) {
				parentFolder = parentFolder + @"\" + pathComponents[i];
			}
			parentFolder = parentFolder + @"\";

			lastSelectedAlias = string.Empty;
			RootFolder = parentFolder;
		}


		/// <summary>
		/// Selecting a folder leaves lastSelectedAlias unchanged, so the last chosen file stays
		/// remembered.
		/// </summary>
		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ImageSetAlias.Length > 0) {
				lastSelectedAlias = ImageSetAlias;
			}
			updateUI();
		}


		/// <summary>
		/// The path label shows the folder followed by the selected file alias. Up is enabled only
		/// below the 6-character "\Sets\" root.
		/// </summary>
		private void updateUI()
		{
			labelImageSetPath.Text = RootFolder;
			if (ImageSetAlias.Length > 0) {
				labelImageSetPath.Text = labelImageSetPath.Text + ImageSetAlias;
			}

			btnOpen.Enabled = listView.Enabled && (listView.SelectedItems.Count == 1);
			btnUpOneLevel.Enabled = listView.Enabled && RootFolder.Length > 6;
			if (btnUpOneLevel.Enabled) {
				toolTip1.SetToolTip(btnUpOneLevel, GlobalizationTool.GetLocalizedString("UpOneLevel"));
			}
		}
		
		/// <summary>
		/// Rediscovers only when the port has changed since the last discovery, or after a refresh
		/// or failure cleared lastDiscoverPort.
		/// </summary>
		private void comboHost_DropDown(object sender, EventArgs e)
		{
			if (lastDiscoverPort != textPort.Text) {
				discover(IPAddress.Broadcast);
			}
		}
		#endregion
    }
}
