namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Design
{
    partial class EditForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStripLabel labelStatus = new System.Windows.Forms.ToolStripLabel();
        private System.Windows.Forms.ToolStripLabel labelConnectionText = new System.Windows.Forms.ToolStripLabel();
        private delegate void SetConnectionStatus(ConnectionStatus status, string toolTip);
        private delegate void ConnectAsync();
        private delegate void UpdateListView();

        private enum ConnectionStatus
        {
            ConnectionFailed,
            Connected,
            Disconnected,
            Connecting,
            Broadcasting
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditForm));
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.listView = new System.Windows.Forms.ListView();
            this.btnUpOneLevel = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.labelImageSetPath = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.labelError = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            this.statusStrip1.Location = new System.Drawing.Point(0, 0);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.statusStrip1.Size = new System.Drawing.Size(602, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 9;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // btnOpen
            // 
            this.btnOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpen.Location = new System.Drawing.Point(434, 354);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(75, 23);
            this.btnOpen.TabIndex = 2;
            this.btnOpen.Text = "OK";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(515, 354);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(12, 63);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(578, 285);
            this.listView.TabIndex = 1;
            this.listView.TileSize = new System.Drawing.Size(100, 100);
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            // 
            // btnUpOneLevel
            // 
            this.btnUpOneLevel.Enabled = false;
            this.btnUpOneLevel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnUpOneLevel.ImageIndex = 0;
            this.btnUpOneLevel.ImageList = this.imageList1;
            this.btnUpOneLevel.Location = new System.Drawing.Point(12, 37);
            this.btnUpOneLevel.Name = "btnUpOneLevel";
            this.btnUpOneLevel.Size = new System.Drawing.Size(35, 20);
            this.btnUpOneLevel.TabIndex = 10;
            this.btnUpOneLevel.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.btnUpOneLevel.UseVisualStyleBackColor = true;
            this.btnUpOneLevel.Click += new System.EventHandler(this.btnUpOneLevel_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList1.Images.SetKeyName(0, "UpOneLevel.bmp");
            // 
            // labelImageSetPath
            // 
            this.labelImageSetPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelImageSetPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelImageSetPath.Location = new System.Drawing.Point(53, 37);
            this.labelImageSetPath.Name = "labelImageSetPath";
            this.labelImageSetPath.Size = new System.Drawing.Size(537, 20);
            this.labelImageSetPath.TabIndex = 11;
            this.labelImageSetPath.Text = "\\";
            this.labelImageSetPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelError
            // 
            this.labelError.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelError.BackColor = System.Drawing.SystemColors.Window;
            this.labelError.Location = new System.Drawing.Point(34, 84);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(535, 244);
            this.labelError.TabIndex = 12;
            this.labelError.Text = "<Descriptive error message>";
            this.labelError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelError.Visible = false;
            // 
            // EditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(602, 386);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.labelImageSetPath);
            this.Controls.Add(this.btnUpOneLevel);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.statusStrip1);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "EditForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DirectSmile Editor";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EditForm_FormClosed);
            this.Shown += new System.EventHandler(this.EditForm_Shown);
            this.Click += new System.EventHandler(this.EditForm_Click);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }



        #endregion

        private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ToolStripLabel labelHost = new System.Windows.Forms.ToolStripLabel();
        private System.Windows.Forms.ToolStripComboBox comboHost = new System.Windows.Forms.ToolStripComboBox();
        private System.Windows.Forms.ToolStripLabel labelPort = new System.Windows.Forms.ToolStripLabel();
        private System.Windows.Forms.ToolStripTextBox textPort = new System.Windows.Forms.ToolStripTextBox();
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.Button btnUpOneLevel;
        private System.Windows.Forms.ToolStripButton btnConnectionRefresh = new System.Windows.Forms.ToolStripButton();
        private System.Windows.Forms.ToolStripButton btnConnectionCancel = new System.Windows.Forms.ToolStripButton();
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label labelImageSetPath;
        private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ImageList imageList = new System.Windows.Forms.ImageList();
		private System.Windows.Forms.Label labelError;
				
    }
}
