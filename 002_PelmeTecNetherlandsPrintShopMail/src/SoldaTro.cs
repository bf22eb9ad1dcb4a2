/*
 * Implements a Windows Forms plugin control that gets rendered images from a remote console over
 * DSConnection links: a preview connection for on-screen drawing, a print connection for print
 * jobs, and a short-lived connection for verification. For the preview, OnPrint calls
 * SetupPreviewConnection and SendPreviewRequest; previewConnection_ResponseReceived caches the
 * returned image through CachedImage and updates connectionStatus, which OnPrint then turns into
 * an on-screen message. Printing runs PrintInitialize, then PrintPrepare and Render for each
 * record, then PrintFinalize. PrintPrepare queues foreground requests in static lists that
 * SendBatchRequest sends asynchronously, and Render polls until the cached images appear. Image
 * keys from RequestImageKey combine host, image set, text-layer expressions and, for print, the
 * identifier and record number, so a change to any of these refers to a different cached image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using PelmeTec.Netherlands.ComponentModel;
using PelmeTec.Netherlands.PrintShopMail60.Plugins;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Design;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Globalization;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.IO;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Properties;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.Events;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.Properties;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro
{
    /// <summary>
    /// The request lists, verifyResponses and supportLibSaved are static, so every instance of this
    /// control in the process shares them; the connections, status and preview request table belong
    /// to each instance.
    /// </summary>
    public class SoldaTro : PsmPlugin, IPsmPlugin
    {
        #region Variables...

        // The console/connection that is used for processing preview requests...
        private Net.DSConnection previewConnection = null;

        // The console/connection that is used for processing print requests...
        private Net.DSConnection printConnection = null;

        // Indicates whether the connection has been disposed and re-established during printing...
        private bool printConnectionHasReset = false;

        // Indicates whether printing has been initialized and finalized...
        private bool currentlyPrinting = false;

        // Holds the index of the current job...
        private int jobIndex = 0;

        // Contains the requests that have to be sent to the console for printing (since v3.0) ...
        private static SortedList<string, ImageRequest> printImageRequests = new SortedList<string, ImageRequest>();
        /// <summary>
        /// Holds the same print requests as printImageRequests, in the order they were queued.
        /// SendBatchRequest removes the entries it sends, while printImageRequests keeps every key
        /// until PrintFinalize, so Render and CheckPrintImageResponse can still look up a request's
        /// timestamp after it has gone out.
        /// </summary>
        private static List<ImageRequest> printImageRequestsOrdered = new List<ImageRequest>();

        // Contains the requests that have to be sent to the console for verifying the plugin's settings (since v3.0) ...
        private static List<ImageRequest> verifyRequests = new List<ImageRequest>();

        // Contains the keys of images that should be removed after printing (since v3.1) ...
        private static List<string> keysToRemove = new List<string>();

        // Contains the responses received by the verification connection...
        private static List<string> verifyResponses = null;

        // Contains the snapshot of the preview that was used to start the print process (since v3.0)...
        private Bitmap previewSnapshot = null;

        // Contains the last status of the plugin's console connection for preview purposes...
        private Status connectionStatus = Status.Idle;

        // Contains the last error reported by the console (for preview purposes)...
        private string errorMessage = string.Empty;

        // Contains the requests we send to the console for generating images...
        private SortedList<string, ImageRequest> previewImageRequests = new SortedList<string, ImageRequest>();

        // Used for caching images...(since v3.0)
        private CachedImage cachedImage = new CachedImage();

        // Used for detecting if an exception occurred in another thread (since v3.1.2.3)...
        private Exception externalException = null;

        // Used for tracking supporting library saving (since 4.2.0.0)
        private static bool supportLibSaved = false;

        // The properties of this plugin...
        private DirectSmileProperties properties = new DirectSmileProperties();

        #region Components...

        #region Form Designer Variables...

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        // The foreground layer for the plugin...
        private ForegroundLayer foreground;

        #endregion

        #region Nested types...

        /// <summary>
        /// Values of connectionStatus. InErrorState counts ConnectionFailed and ImageRequestFailed
        /// as errors, and OnPrint maps each value other than Idle to a localized message drawn over
        /// the control.
        /// </summary>
        enum Status
        {
            EstablishingConnection,
            SendingImageRequest,
            ConnectionFailed,
            ImageRequestFailed,
            Idle
        }

        #endregion

        #endregion

        /// <summary>
        /// Constructor...
        /// </summary>
        public SoldaTro()
        {
            // Initializes the elements of this plugin...
            this.InitializeComponent();

            // Saves the supporting library (since 4.2.0.0)
            lock ("SoldaTro.CheckLib")
            {
                // The flag is static and tested inside the lock, so only the first instance
                // constructed in the process writes the file, and later instances skip this block
                // entirely.
                if (!supportLibSaved)
                {
                    try
                    {
                        // The directory comes from the location of the executing assembly; a
                        // backslash is appended only when missing, so the file name joins
                        // correctly in both cases.
                        string filePath = (new FileInfo(Assembly.GetExecutingAssembly().Location)).DirectoryName;
                        if (!filePath.EndsWith("\\"))
                            filePath += "\\";
                        filePath += "SoldaTro.ASN1C.dll";
                        FileInfo fi = new FileInfo(filePath);
                        // An existing file is deleted first and then recreated. If the delete or
                        // the write throws, for example because the file is in use, the empty
                        // catch below swallows the exception and the old file, or no file,
                        // remains.
                        if (fi.Exists)
                            fi.Delete();
                        using (FileStream wkFile = fi.Create())
                        {
                            // The resource bytes are written whole in one call; the using block
                            // closes the stream even if Write throws.
                            byte[] wkByte = global::PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Properties.Resources.WelmeTro;
                            wkFile.Write(wkByte, 0, wkByte.Length);
                            wkFile.Close();
                        }
                    }
                    catch (Exception)
                    {
                        // Errors while saving the support lib are ignored...
                    }
                    // Set after the try block whatever its outcome, so a failed write is not
                    // retried by instances created later.
                    supportLibSaved = true;
                }
            }

            // Registers for the RequestImageKey event...
            this.foreground.RequestImageKey += new ForegroundLayer.RequestImageKeyHandler(this.RequestImageKey);

            // Registers for the PropertyValueChanged event of the properties object...
            this.properties.PropertyValueChanged += new PelmeTec.Netherlands.ComponentModel.PropertyValueChangedEventHandler(this.properties_PropertyValueChanged);

            // Registers for the Disposed event...
            this.Disposed += new EventHandler(this.SoldaTro_Disposed);
        }

        /// <summary>
        /// Destructor. Used to remove leftover events...
        /// </summary>
        ~SoldaTro()
        {
            // Removes the three handlers the constructor added. Building a new delegate for -=
            // still removes the earlier one, because delegate equality compares the target object
            // and the method.
            this.Disposed -= new EventHandler(this.SoldaTro_Disposed);
            this.properties.PropertyValueChanged -= new PelmeTec.Netherlands.ComponentModel.PropertyValueChangedEventHandler(this.properties_PropertyValueChanged);
            this.foreground.RequestImageKey -= new ForegroundLayer.RequestImageKeyHandler(this.RequestImageKey);
        }

        /// <summary>
        /// Cleanup connection and cached images...
        /// </summary>
        private void SoldaTro_Disposed(object sender, EventArgs e)
        {
            // Runs when the control is disposed: the preview connection is torn down, which also
            // clears pending preview requests, and then the static cache cleanup runs.
            this.DisposePreviewConnection();
            CachedImage.CleanupCacheDirectory();
        }

        #region Methods that support verification...

        /// <summary>
        /// Reports only the last recorded connection status and never contacts the console.
        /// ImageRequestFailed appends the stored errorMessage after "; ", and every other status
        /// gives an empty list.
        /// </summary>
        public override List<Notification> QuickVerify()
        {
            List<Notification> notifications = new List<Notification>();
            switch (connectionStatus)
            {
                case Status.ConnectionFailed:
                    notifications.Add(new Notification(Severity.Error, GlobalizationTool.GetLocalizedString("ErrorFailedToConnect")));
                    break;

                case Status.ImageRequestFailed:
                    notifications.Add(new Notification(Severity.Error, GlobalizationTool.GetLocalizedString("ErrorImageRequestFailed") + "; " + errorMessage));
                    break;
            }
            return notifications;
        }

        public override List<Notification> Verify()
        {
            // A print-quality request is queued only when an image set is configured. Requests
            // from every instance collect in the static verifyRequests list, and FinalVerify sends
            // them together over one connection.
            if (properties.ImageSet.Length > 0)
            {
                // To check the entire design, we'll just send over a foreground request with full quality...
                verifyRequests.Add(this.CreateImageRequest(QualityType.Print));
            }
            return base.Verify();
        }

        public override List<Notification> FinalVerify()
        {
            List<Notification> printNotifications = new List<Notification>();

            // Nothing was queued, so no connection is opened and no notification is returned.
            if (verifyRequests.Count == 0)
                return printNotifications;

            // Prepare the communication package...
            ImagePartnerRequest communicationPackage = new ImagePartnerRequest(true, false, true);

            // Every queued request goes into a single package, so the console answers the whole
            // batch with one partner response.
            foreach (ImageRequest request in verifyRequests)
            {
                communicationPackage.AddImageRequest(request);
            }

            DSConnection verifyConnection = null;
            try
            {
                try
                {
                    // Setup a connection...
                    verifyConnection = new DSConnection(this);
                    // The handler assigns the static verifyResponses, which the wait loop below
                    // polls to know when an answer has arrived.
                    verifyConnection.ResponseReceived += new DSConnection.ResponseReceivedEventHandler(this.verifyConnection_ResponseReceived);

                    // Connect it...
                    verifyConnection.Connect(properties.Host, int.Parse(properties.Port));

                    // Transmit the request...
                    verifyConnection.SendPartnerRequest(communicationPackage);

                    // The timer starts after the send. The loop ends when verifyResponses is set
                    // or when 240 seconds pass. Each pass reads from the connection, pumps the
                    // message queue so the UI keeps responding, raises a progress event and sleeps
                    // 20 ms. A timeout adds no notification.
                    DateTime timeOut = DateTime.Now;

                    while (verifyResponses == null && (DateTime.Now - timeOut).TotalSeconds < 240)
                    {
                        verifyConnection.Receive();
                        Application.DoEvents();
                        this.Fire_PrintProgress();
                        System.Threading.Thread.Sleep(20);
                    }
                    // Each collected message becomes an Error notification; a response whose error
                    // is "OK" or empty leaves the list empty and adds nothing.
                    if (verifyResponses != null)
                        foreach (string response in verifyResponses)
                            printNotifications.Add(new Notification(Severity.Error, response));
                }
                catch (Exception ex)
                {
                    // ExternalException and the exception types derived from it are dropped
                    // without a notification; any other exception from connecting, parsing the
                    // port or sending becomes an Error notification carrying its message.
                    if (!(ex is ExternalException))
                        printNotifications.Add(new Notification(Severity.Error, ex.Message));
                }
            }
            finally
            {
                // Runs even when Connect or SendPartnerRequest threw after the connection object
                // was created, so the handler is always detached and the connection closed.
                if (verifyConnection != null)
                {
                    verifyConnection.ResponseReceived -= new DSConnection.ResponseReceivedEventHandler(this.verifyConnection_ResponseReceived);
                    verifyConnection.Disconnect();
                }
            }

            // Clean up temporary variables...
            verifyRequests.Clear();
            // The static state is reset so that the next FinalVerify waits for a new response
            // instead of finding this one.
            if (verifyResponses != null)
            {
                verifyResponses.Clear();
                verifyResponses = null;
            }

            // Return the notifications...
            return printNotifications;
        }

        /// <summary />
        void verifyConnection_ResponseReceived(DSConnection connection, ResponsePacket packet)
        {
            // Is this a partner response?...
            PartnerResponse partnerResponse = packet as PartnerResponse;

            // Read the answer and check for an error...
            verifyResponses = new List<string>();
            // The list is assigned before parsing, so FinalVerify stops waiting as soon as any
            // response arrives. Any exception thrown while reading, including one from a packet
            // that is not a PartnerResponse, is swallowed, leaving the list empty and FinalVerify
            // with nothing to report.
            try
            {
                foreach (XmlNode root in partnerResponse.XmlDoc.DocumentElement.ChildNodes)
                {
                    // Only the first Error child matters. A missing or empty Message attribute, or
                    // the value "OK", ends the loop without adding anything; otherwise exactly one
                    // message is added and the loop breaks.
                    if (root.Name == "Error")
                    {
                        XmlAttribute messageAttribute = root.Attributes["Message"];
                        if (messageAttribute == null || string.IsNullOrEmpty(messageAttribute.Value) || messageAttribute.Value == "OK")
                            break;

                        string message = messageAttribute.Value;

                        XmlAttribute idAttribute = root.Attributes["ID"];
                        if (idAttribute != null)
                        {
                            // int.Parse throws on an ID that is not numeric; the outer catch then
                            // leaves the list empty.
                            int errorid = int.Parse(idAttribute.Value);
                            this.GetCleanErrorMessage(ref message, errorid);

                            // For ID 102, GetCleanErrorMessage has already replaced the text with
                            // a localized message. If the root element also carries both counts,
                            // the text is replaced again with the formatted template; for example
                            // ChargedSmilys="50" and AvailableSmilys="20" fill {0} with 50 and {1}
                            // with 20.
                            if (errorid == 102)
                            {
                                int chargedSmilys = -1;
                                int availableSmilys = -1;
                                foreach (XmlAttribute smilyInfoAttribute in partnerResponse.XmlDoc.DocumentElement.Attributes)
                                {
                                    if (smilyInfoAttribute.Name == "AvailableSmilys")
                                        availableSmilys = int.Parse(smilyInfoAttribute.Value);
                                    else if (smilyInfoAttribute.Name == "ChargedSmilys")
                                        chargedSmilys = int.Parse(smilyInfoAttribute.Value);
                                }
                                // -1 marks an attribute that was not found; if either one is
                                // missing, the generic localized message from GetCleanErrorMessage
                                // is kept.
                                if (chargedSmilys != -1 && availableSmilys != -1)
                                {
                                    message = string.Format(GlobalizationTool.GetLocalizedString("ErrorNotEnoughSmilys"), chargedSmilys, availableSmilys);
                                }
                            }
                        }

                        verifyResponses.Add(message);
                        break;
                    }
                }
            }
            catch (Exception) { }
        }

        #endregion

        #region Implementation of IPsmPlugin...

        /// <summary>
        /// Gets the hardware requirement for this plugin...
        /// </summary>
        public override string Requirement
        {
            get
            {
                return "zaoeqiqwlqqzqiaqzoeeaeqiqbeeieeqwqeezqbeibqezqeeeeqeebzaqezzzzezwizoaqlbqipqapzqizpbzlwqqzqwezepzezezaqzeebbzwqqwiqbpqiazooqipqezqbqqwzzqqqpiqeazbezzaqbizblqiqeeizppqaqzaazaeeaizliqziqalzzqqqpqpwzpwqllqqozlwqwoeiqzwbzalzawzbbzowqliqqezbaqeeeezqbbeqqeewzolqeoeqpqbizwwzbizwizwaeeeebeqeoqzbqpazooqabzilzlbzaazioqlozzqzqpqzwqwzqlqzoleazzbpqlizweqzweezebeeeieiiqewzeiqioeabeqoqbpeqqzopzzbeqpeileaiezlqoaealeaweqaqebzwaziqqwwqlwebazpzqaqqaweaoeazzzeqwiezpqlqzlqqwqzlazbwzozqolqlwzzpezqzqaqwqqwzqabzwbqpazzpebeqiqzozqoqqiaeizqeaqpozliqzbeqlzpbqlqqqozlizzazwbzpzebaeaiqobeioeqpeawezoqqqqapezwqbeqapqpzqbezebebbqieeaqeaqzewzwlqziqzezeieiwzwpeqzqzoqoiebqzqqzaieelzwzqzzebeqebzqoqzwzaizqweepqwpeebzbqzawqqoezlzebqoqqawqlizqoqziqiwzaoziwqwezpizaqzepzepzoeezlqboeaqezlzqieioeepzaezaoqaazzeqeieiwqalqwwqplqqbzipeazezeeaeeapzaeeqlzzaqiqzebebzzzbqpbzaeebbqeqzeweiazilqaiqwezqweaieeqqaoealzzpqpqeawebbqwlzqleaazboezieqbzlezilzwaeeoqwizqwzaizpaqilqpzzwzzpwqllzozzllqpezqeqliqiwzzqzaeqabziezqqeqzzlzqbwqwzqilzpizebeqieqweapzlwzoiqbzebqqzezlzeqeqlbezlqwleewqlaqwzqqazpiqzzzwzzbzzlaqaqqbqeaaqaeqqozolqwezbiqqlqleqooqpizoeeaieioqbeqabziozqwzbizalqbeqbzeapeezzalqbwqiqzpeqozqzeebbzboezazeoezwqpqziqzwpqbzqbzqpqqweqieqeeeebzwlqbeeiqqlbzloqolziizelzpzqwoqlazzzqloeaiqlzqqozaeqobeizeaaqloqoeezpzzazeeqoezblzliqzqebbezqealziozzeqqazopqaeqeleebqiazalzepzplzezqlizbbqebqwzqlpeazqoizwaeeezzbeiaqloeebqalqziezpezqeqaeaoezbqazqebqboqblzaleeozowzzizwlzaoqpaeqwzpiqobqelzzzziiealeilzileeozileeweebqelzqeqiaqbweizqwweepqiazpaeiwqeizbpqqazeqeqezpzzebqlzeeeqlqzzzzwaeqoqqiqeaqzbzppqzoqliqwqeibziweawqblezaqloqzwziaqwaezpzoazeeqilqzozbqzilzzaezpeeazpazabeapqoqzwpqbwzliqoqeqlzqwqewezwqazqleqpleipeieqazziizbqebezabzelzbiqozzllqwbzwweeoqwaqbwzpqzqaqlazlbeeeqewqbwzeozopzwaqbzqpbzileioqiozboezoqaqzbqzolqqaqqpqazeiizqozaizalqqaqooqboqolzwiqabeqaqaeziezpzzopeeoqeazozzqwzawzbbqzozboezozbiebqzoqeipqiweqiqqzzbweawqepeapqalqpeeelziwzzaqwbzlqealezbqoizeqeqlqwozebzqozbweeqqozzobqlbzqzqqwqipziaqaqzpqebaeezeqpqqiqiazlzqewqooqzazpzqaeqwpezwqloqiqqeoqqwzloqapezpqooqiwzwpezozeozqeqlpqwqqbeqelzeiqliezqqopqqoqebqwizlaqobeqezaazabeepzweqqaqepqpoqbwzqqqpzzewqieqpiqwiqobziezeeeapqwwqeqqezeepqibqzlqoezpwzoaziezozqzezbpzeeqoeqwizplqbpqzizziqlqqwpqpeebiqeoqiizqozpzezaqeazpqqzwqwweqazaaqiizqeqlzqezqzozleeqbzowqeaqpqqoiqaqqbwqbzzebqaqeqazwiqplzzazqbqpbqia";
            }
        }

        /// <summary>
        /// Gets the title of this plugin...
        /// </summary>
        public string Title
        {
            get
            {
                return "SoldaTro";
            }
        }

        /// <summary>
        /// Gets the properties of this plugin...
        /// </summary>
        public PluginPropertiesBase Properties
        {
            get
            {
                return this.properties;
            }
        }

        /// <summary>
        /// Gets or sets the Xml representation of this plugin...
        /// </summary>
        public XmlDocument Xml
        {
            // Builds a document whose root is "SoldaTro", with Host, Port, ImageSet and
            // SnapFrameToLayout children followed by one Layer element per text layer, in
            // collection order. The setter reads back exactly this shape.
            get
            {
                // Builds an Xml representation of the plugin...
                XmlDocument xml = new XmlDocument();

                XmlElement root = xml.CreateElement("SoldaTro");
                xml.AppendChild(root);

                XmlElement host = xml.CreateElement("Host");
                host.InnerText = this.properties.Host;
                root.AppendChild(host);

                XmlElement port = xml.CreateElement("Port");
                port.InnerText = this.properties.Port;
                root.AppendChild(port);

                XmlElement imageSet = xml.CreateElement("ImageSet");
                imageSet.InnerText = this.properties.ImageSet;
                root.AppendChild(imageSet);

                XmlElement snapFrame = xml.CreateElement("SnapFrameToLayout");
                // The enum is stored by its ToString name, which the setter turns back into a
                // value with the enum's type converter.
                snapFrame.InnerText = this.properties.SnapFrameToLayout.ToString();
                root.AppendChild(snapFrame);

                foreach (TextLayer layer in this.properties.TextLayers)
                {
                    // The layer name goes in the Name attribute and the expression in the element
                    // text, so a layer with an empty expression still keeps its name.
                    XmlElement layOut = xml.CreateElement("Layer");
                    layOut.SetAttribute("Name", layer.LayerName);
                    layOut.InnerText = layer.ExpressionText;
                    root.AppendChild(layOut);
                }

                // Returns the Xml document...
                return xml;
            }
            set
            {
                // Gets the document element...
                XmlElement element = value.DocumentElement;

                // Checks if this is really our own Xml...
                if (value.DocumentElement.Name != "SoldaTro")
                {
                    // Any root name other than "SoldaTro" is rejected with a localized
                    // XmlException before any property is changed.
                    throw new XmlException(GlobalizationTool.GetLocalizedString("ErrorInvalidXML"));
                }
                else
                {
                    // Parses the Xml...
                    this.properties.Host = element["Host"].InnerText;
                    // Host, Port, ImageSet and SnapFrameToLayout are each required: if an element
                    // is absent, the indexer yields null and the InnerText access throws.
                    // Properties assigned before that point keep their new values.
                    this.properties.Port = element["Port"].InnerText;
                    this.properties.ImageSet = element["ImageSet"].InnerText;
                    string snapFrameToLayout = element["SnapFrameToLayout"].InnerText;
                    // The converter is taken from the current enum value, so it parses the stored
                    // name into the same enum type.
                    this.properties.SnapFrameToLayout = (DirectSmileProperties.SnapToLayout)TypeDescriptor.GetConverter(this.properties.SnapFrameToLayout).ConvertFromString(snapFrameToLayout);

                    // Layers are rebuilt from scratch in document order; a Layer element with no
                    // Name attribute gets an empty name, because GetAttribute returns an empty
                    // string for a missing attribute.
                    TextLayerCollection layers = new TextLayerCollection();
                    foreach (XmlNode layOut in element.GetElementsByTagName("Layer"))
                    {
                        XmlElement wkLayOut = layOut as XmlElement;
                        if (wkLayOut != null)
                        {
                            string wkName = wkLayOut.GetAttribute("Name");
                            layers.Add(new TextLayer(wkName, layOut.InnerText));
                        }
                    }
                    this.properties.TextLayers = layers;
                    // An empty size has zero width and height, which makes UpdateSetInfo ask the
                    // console again on the next request and refresh the image size and layer names
                    // for the loaded image set.
                    this.properties.BackgroundImageSize = Size.Empty;
                }
            }
        }

        /// <summary>
        /// Initiates the procedure to edit the plugin's parameters...
        /// </summary>
        public void Edit()
        {
            // Setting Idle clears any error shown on the control before the modal dialog opens.
            // Afterwards Fire_StateChanged is looked up by reflection on the runtime type of the
            // properties object and called with true only if it is found; GetMethod with just a
            // name finds public methods only.
            this.SetStatus(Status.Idle);
            EditForm form = new EditForm(this.properties);
            form.ShowDialog();
            form.Dispose();
            MethodInfo fireStateChanged = this.properties.GetType().GetMethod("Fire_StateChanged");
            if (fireStateChanged != null)
                fireStateChanged.Invoke(this.properties, new object[] { true });
        }

        #endregion

        #region Connection methods...

        /// <summary>
        /// Updates the console's set info if the background shown has atypical dimensions...
        /// </summary>
        private void UpdateSetInfo(DSConnection connection)
        {
            // The console is asked only when the background size is unknown (zero width or height)
            // or no text layers exist; otherwise the method returns without sending anything.
            if (properties.BackgroundImageSize.Width == 0 || properties.BackgroundImageSize.Height == 0 || properties.TextLayers.Count == 0)
            {
                SetInfoRequest request = new SetInfoRequest(properties.ImageSet);

                SetInfoResponse response = connection.SendSetInfoRequest(request);

                // An Error root carrying a Message throws with the console's text. An Error root
                // without a Message falls through to the size check, which then usually throws the
                // size error.
                if (response.Xml.DocumentElement.Name == "Error")
                {
                    XmlAttribute messageAttribute = response.Xml.DocumentElement.Attributes["Message"];
                    if (messageAttribute != null)
                    {
                        string message = messageAttribute.Value;
                        throw (new Exception(message));
                    }
                }

                Size wkSize = new Size(response.Width, response.Height);
                // A non-positive width or height, or an empty list of layer names, throws a
                // localized exception and leaves the properties unchanged.
                if ((wkSize.Width <= 0) || (wkSize.Height <= 0))
                {
                    throw (new Exception(GlobalizationTool.GetLocalizedString("InvalidImageSetSize")));
                }
                else if (response.TextLayerNames.Count == 0)
                {
                    throw (new Exception(GlobalizationTool.GetLocalizedString("NoTextLayers")));
                }
                else
                {
                    // A new layer is created for each name the console reports, with the quoted
                    // literal "Smile" as its default expression.
                    TextLayerCollection layers = new TextLayerCollection();
                    foreach (string layerName in response.TextLayerNames)
                    {
                        layers.Add(new TextLayer(layerName, "\"Smile\""));
                    }

                    // Map the foreground layers...
                    for (int index = 0; (index < properties.TextLayers.Count) && (index < layers.Count); index++)
                    {
                        layers[index].ExpressionText = properties.TextLayers[index].ExpressionText;
                    }

                    properties.TextLayers = layers;
                    properties.BackgroundImageSize = wkSize;
                    // Called with false here, where Edit passes true; as in Edit, the call happens
                    // only if the method exists and is public.
                    MethodInfo fireStateChanged = this.properties.GetType().GetMethod("Fire_StateChanged");
                    if (fireStateChanged != null)
                        fireStateChanged.Invoke(this.properties, new object[] { false }); // Re-read the printer dependant layout properties
                }
            }
        }

        /// <summary />
        private void properties_PropertyValueChanged(Object sender, Object oldValue, Object newValue, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Host or port changes invalidate pending preview requests because their keys begin
            // with the host; image set or text changes ("TextLayers", or
            // "TextLayer<i>.set_ExpressionText") only reset the status.
            if (e.PropertyName == "set_Host" || e.PropertyName == "set_Port")
            {
                // Clearing the table means the next OnPrint sees no pending request for the
                // current key and sends a new one to the new host.
                this.previewImageRequests.Clear();
                this.SetStatus(Status.Idle);
            }
            else if (e.PropertyName == "set_ImageSet" || e.PropertyName == "TextLayers" || e.PropertyName.EndsWith(".set_ExpressionText"))
            {
                this.SetStatus(Status.Idle);
            }
        }

        #endregion

        #region Other stuff...

        /// <summary>
        /// Returns true if the preview image is cached...
        /// </summary>
        internal bool IsImageReady(QualityType quality)
        {
            // Checks the background key, which has no text-layer or record part, so the answer
            // depends only on host, image set and quality.
            string imageKey = this.RequestImageKey(LayerType.Background, quality);

            return this.cachedImage.ImageExists(imageKey);
        }

        /// <summary>
        /// Sets the status of the connection. 
        /// This method will also take care of repairing the connection in cases it has gone corrupt...
        /// </summary>
        /// <param name="status">Indicates the connection status</param>
        private void SetStatus(Status status)
        {
            // Passing a null exception makes the overload below set errorMessage to an empty
            // string.
            this.SetStatus(status, null);
        }

        /// <summary>
        /// Sets the status of the connection.
        /// This method will also take care of repairing the connection in cases it has gone corrupt...
        /// </summary>
        /// <param name="status">Indicates the connection status</param>
        /// <param name="ex">Indicates the exception that has occurred, null if none has occurred</param>
        private void SetStatus(Status status, Exception ex)
        {
            // Check if the connection is corrupt...
            bool connectionCorrupt = ((ex != null) && ((ex.InnerException is System.Net.Sockets.SocketException) &&
                ((((System.Net.Sockets.SocketException)ex.InnerException).SocketErrorCode == System.Net.Sockets.SocketError.ConnectionReset))));

            // If the connection is corrupt, we'll force the stream to reset, update the console settings (if we need to) and requests queue...
            if (connectionCorrupt)
            {
                // A reset is detected only when the inner exception is a SocketException with the
                // ConnectionReset code. In that case the pending preview requests are dropped and
                // ConnectionRefreshNeeded is set, so the next asynchronous SetupPreviewConnection
                // reconnects. The status becomes Idle whatever status was passed in, so no error
                // is shown to the user.
                this.previewImageRequests.Clear();
                this.properties.ConnectionRefreshNeeded = true;
                this.errorMessage = string.Empty;
                this.connectionStatus = Status.Idle;
            }
            else
            {
                // Otherwise, do it the normal way...
                this.errorMessage = (ex == null) ? string.Empty : ex.Message;
                // Any other exception keeps its message for OnPrint and QuickVerify to show.
                this.connectionStatus = status;
            }

            // Redraw the plugin...
            this.ReRender();
        }

        /// <summary>
        /// Returns true if this plugin is a state that cannot be recovered...
        /// </summary>
        private bool InErrorState()
        {
            // OnPrint uses this to decide whether to add errorMessage under the status message.
            switch (connectionStatus)
            {
                case Status.ConnectionFailed:
                case Status.ImageRequestFailed:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true if this plugin is a state that requires some delay and is about to change...
        /// </summary>
        private bool InBusyState()
        {
            switch (connectionStatus)
            {
                case Status.EstablishingConnection:
                case Status.SendingImageRequest:
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region Methods that support printing...

        /// <summary>
        /// Takes place at the start of a print job and takes care of preparing the printer...
        /// </summary>
        public override void PrintInitialize()
        {
            // The guard makes repeated calls during a job do nothing, so the connection and the
            // snapshot are created once per print job.
            if (!this.currentlyPrinting)
            {
                // Cleared before connecting; SetupPrintConnection sets it back to true if the
                // connection fails and is disposed.
                this.printConnectionHasReset = false;

                // Setup the print connection...
                this.SetupPrintConnection();

                // Store a snapshot of the preview (in it's last refreshed state)...
                if (this.previewSnapshot != null)
                {
                    this.previewSnapshot.Dispose();
                }

                // The snapshot is taken at the control's current size. While currentlyPrinting is
                // true, Render paints this bitmap for every render type except Print instead of
                // drawing live, so the preview does not change during the job.
                this.previewSnapshot = new Bitmap(this.Width, this.Height);
                this.foreground.ResetRenderType();
                this.renderType = RenderType.SaveDialog;
                this.DrawToBitmap(this.previewSnapshot, new Rectangle(0, 0, this.Width, this.Height));

                // Initialize the process...
                this.currentlyPrinting = true;
                // Starting at 0 means that the first PrintPrepare whose job index is not 0
                // triggers a batch send.
                this.jobIndex = 0;
            }
        }

        /// <summary>
        /// This method takes care of setting the variable 'printConnection', in case it hasn't already been set...
        /// </summary>
        private void SetupPrintConnection()
        {
            // Any failure while connecting, including a Port value that int.Parse rejects or an
            // error from UpdateSetInfo, disposes the connection and leaves printConnection null;
            // Render and PrintPrepare check for that.
            try
            {
                // Initialize the connection and send the batch...
                this.printConnection = new DSConnection(this);
                this.printConnection.ResponseReceived += new DSConnection.ResponseReceivedEventHandler(this.printConnection_ResponseReceived);
                this.printConnection.Connect(this.properties.Host, int.Parse(this.properties.Port));
                // The connection timer is started only on the print connection and is stopped
                // again in DisposePrintConnection and when a response handler throws.
                this.printConnection.StartConnectionTimer();

                // Tell the console about the current image set and layout...
                this.UpdateSetInfo(this.printConnection);
            }
            catch (Exception)
            {
                this.DisposePrintConnection();
            }
        }

        /// <summary>
        /// This method is called at the end of a print job...
        /// </summary>
        public override void PrintFinalize()
        {
            // Does nothing unless PrintInitialize started a job.
            if (this.currentlyPrinting)
            {
                // Cleanup images...
                try
                {
                    // Removes the background keys added by PrintPrepare and every foreground key
                    // queued during the job. If a removal throws, the remaining removals and
                    // DisposePrintConnection are skipped, but the static lists are still cleared
                    // below.
                    foreach (string key in keysToRemove)
                        CachedImage.RemoveImageData(key);
                    foreach (string key in printImageRequests.Keys)
                        CachedImage.RemoveImageData(key);

                    this.DisposePrintConnection();
                }
                catch (Exception) { }

                // Reset the process...
                printImageRequestsOrdered.Clear();
                printImageRequests.Clear();
                verifyRequests.Clear();
                keysToRemove.Clear();
                // The snapshot is released and currentlyPrinting cleared, so the following Render
                // calls fall through to live drawing in the base class.
                if (this.previewSnapshot != null)
                    this.previewSnapshot.Dispose();
                this.previewSnapshot = null;
                this.currentlyPrinting = false;

                // Redraw the preview...
                this.ReRender();
            }
        }

        /// <summary>
        /// Detatches events and such pertaining to the print connection...
        /// </summary>
        private void DisposePrintConnection()
        {
            // Does nothing when there is no connection. Otherwise it also sets
            // printConnectionHasReset, which shortens the resend timeout in
            // CheckPrintImageResponse to 60 seconds and makes Render stamp the foreground request
            // with DateTime.MinValue.
            if (this.printConnection != null)
            {
                this.printConnection.ResponseReceived -= new DSConnection.ResponseReceivedEventHandler(this.printConnection_ResponseReceived);
                this.printConnection.StopConnectionTimer();
                this.printConnection.Disconnect();
                this.printConnection = null;
                this.printConnectionHasReset = true;
            }
        }

        /// <summary>
        /// Renders the content of the plugin to a hDC, or requests print data blocks to be printed...
        /// </summary>
        public override List<Notification> Render(RenderType type, IntPtr hDC)
        {
            if (this.currentlyPrinting)
            {
                if (type == RenderType.Print)
                {
                    // With no host or no image set, nothing is printed and an empty notification
                    // list is returned.
                    if (this.properties.Host.Length == 0 || this.properties.ImageSet.Length == 0)
                    {
                        return new List<Notification>();
                    }
                    try
                    {
                        // One reconnect attempt is made when the connection is missing or dropped;
                        // if it is still not connected afterwards, a localized error is thrown.
                        if ((this.printConnection == null) || (!this.printConnection.Connected))
                        {
                            this.DisposePrintConnection();
                            this.SetupPrintConnection();
                        }
                        if ((this.printConnection == null) || (!this.printConnection.Connected))
                        {
                            throw (new Exception(GlobalizationTool.GetLocalizedString("ErrorFailedToConnect")));
                        }
                        // Cleared before the batch is sent, because the asynchronous send callback
                        // stores its exception here and the wait loop below throws it.
                        this.externalException = null;

                        // Send another batch request...
                        this.SendBatchRequest();

                        // Check if the response timer needs to restart...
                        string fgKey = this.RequestImageKey(LayerType.Foreground, QualityType.Print);
                        ImageRequest request;
                        // After a reset, DateTime.MinValue makes the elapsed time huge, so the
                        // first CheckPrintImageResponse resends the request at once on the new
                        // connection. Otherwise DateTime.Now restarts the timeout from this
                        // moment.
                        if (printImageRequests.TryGetValue(fgKey, out request))
                        {
                            if (printConnectionHasReset)
                                request.TimeStamp = DateTime.MinValue;
                            else
                                request.TimeStamp = DateTime.Now;
                        }

                        // Waits until the foreground print image is ready and the background print
                        // image is cached. There is no overall time limit here: the loop ends on
                        // readiness, on an exception stored by another thread, or when the
                        // connection drops.
                        while (!CheckPrintImageResponse() || !this.IsImageReady(QualityType.Print))
                        {
                            if (this.externalException != null)
                                throw this.externalException;

                            Application.DoEvents();
                            this.Fire_PrintProgress();
                            System.Threading.Thread.Sleep(20);
                            if ((this.printConnection == null) || (!this.printConnection.Connected))
                            {
                                throw (new Exception(GlobalizationTool.GetLocalizedString("ErrorFailedToConnect")));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure closes the print connection before rethrowing, so the next
                        // Render reconnects and treats the connection as reset.
                        this.DisposePrintConnection();
                        throw;
                    }
                }
                else
                {
                    // Draw the preview snapshot...
                    Graphics graphics = Graphics.FromHdc(hDC);
                    graphics.DrawImage(this.previewSnapshot, new Point(0, 0));
                    graphics.Dispose();

                    return new List<Notification>();
                }
            }

            // When no job is active, drawing is left entirely to the base class.
            return base.Render(type, hDC);
        }

        /// <summary>
        /// This method checks the response heard back from the print connection and takes appropriate action if it has to...
        /// </summary>
        private bool CheckPrintImageResponse()
        {
            // If the image is ready, we don't need to do anything...
            if (this.foreground.IsImageReady(QualityType.Print))
            {
                // This is the only path that returns true; every other path returns false so that
                // Render keeps polling.
                return true;
            }

            // Check if the response timer has been exceeded (we always send a passover request, so that we can cancel the request before it is dequeued on the console)...
            string fgKey = this.RequestImageKey(LayerType.Foreground, QualityType.Print);
            ImageRequest request;
            // A queued request older than the timeout is sent again on its own: the limit is 60
            // seconds after a reset and otherwise the configured print timeout. The request's
            // timestamp is not changed here.
            if (printImageRequests.TryGetValue(fgKey, out request))
            {
                if ((DateTime.Now - request.TimeStamp).TotalSeconds > (this.printConnectionHasReset ? 60 : CONSTANTS.DSConnectionSettings.TimeoutForPrintImageRequest))
                {
                    ImagePartnerRequest communicationPackage = new ImagePartnerRequest(true, this.properties.ShowSmilyDialog, false);
                    communicationPackage.AddImageRequest(request);
                    this.printConnection.SendPartnerRequest(communicationPackage);
                }
            }

            return false;
        }

        #endregion

        #region Overrides of Drawing and Printing (since v2.1)...

        /// <summary />
        protected override void OnPrint(PaintEventArgs e)
        {
            // Call the base methode...
            base.OnPrint(e);

            // Draw the plugin...
            if (this.properties.ImageSet.Length == 0)
            {
                // With no image set, the edit hint appears only for the SaveDialog render type;
                // every other render type leaves the area blank.
                if (this.renderType == RenderType.SaveDialog)
                {
                    this.DrawMessage(GlobalizationTool.GetLocalizedString("DoubleClickToEdit"), e.Graphics);
                }
            }
            else if (this.renderType == RenderType.Print)
            {
                // A Print render hands the cached background to the host through OnPrintImage
                // instead of drawing it here.
                this.DrawBackgroundImage(e);
            }
            else
            {
                // Request a preview...
                string key = this.RequestImageKey(LayerType.Foreground, QualityType.Preview);


                // Brings the status in line with the pending table. SendingImageRequest with no
                // pending request for the current key, because the key changed or a response
                // removed it, drops back to Idle; Idle with a pending request shows
                // SendingImageRequest.
                if ((this.connectionStatus == Status.SendingImageRequest) && (!this.previewImageRequests.ContainsKey(key)))
                {
                    this.connectionStatus = Status.Idle;
                }
                else if ((this.connectionStatus == Status.Idle) && (this.previewImageRequests.ContainsKey(key)))
                {
                    this.connectionStatus = Status.SendingImageRequest;
                }

                // A preview is requested unless the last request failed or the image is already
                // cached. Thumbnail rendering uses the synchronous path, which connects in place
                // and waits up to 10 seconds for the image.
                if ((this.connectionStatus != Status.ImageRequestFailed) && (!this.foreground.IsImageReady(QualityType.Preview)))
                {
                    bool sync = this.renderType == RenderType.Thumbnail;
                    this.SetupPreviewConnection(sync);
                    this.SendPreviewRequest(sync);
                }

                // Determine the message to show to the end-user...
                if (this.connectionStatus != Status.Idle)
                {
                    // Each non-Idle status gets its localized text; only the two error statuses
                    // also get errorMessage on a new line.
                    string message = string.Empty;
                    switch (this.connectionStatus)
                    {
                        case Status.EstablishingConnection:
                            message = GlobalizationTool.GetLocalizedString("Connecting");
                            break;
                        case Status.SendingImageRequest:
                            message = GlobalizationTool.GetLocalizedString("SendingImageRequest") + "...";
                            break;
                        case Status.ConnectionFailed:
                            message = GlobalizationTool.GetLocalizedString("ErrorFailedToConnect");
                            break;
                        case Status.ImageRequestFailed:
                            message = GlobalizationTool.GetLocalizedString("ErrorImageRequestFailed");
                            break;
                    }
                    if (this.InErrorState())
                    {
                        message += "\r\n" + errorMessage;
                    }

                    // Draw the message...
                    this.DrawMessage(message, e.Graphics);
                }
            }
        }


        /// <summary />
        private void DrawMessage(string message, Graphics graphics)
        {
            // A zero-sized client area is skipped. A width or height of 1 still gives a half-size
            // bitmap of 0 pixels, which makes the Bitmap constructor throw; the catch below
            // swallows that exception.
            if (base.ClientSize.Width <= 0 || base.ClientSize.Height <= 0)
                return;

            try
            {
                StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;

                // Draw the text to an intermediate bitmap so we can blur it a little...
                Bitmap bitmap = new Bitmap(this.ClientSize.Width / 2, this.ClientSize.Height / 2);
                Graphics local = Graphics.FromImage(bitmap);
                local.FillRectangle(Brushes.White, base.ClientRectangle);
                local.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                Matrix matrix = new Matrix(0.5F, 0.0F, 0.0F, 0.5F, 2.0F, 2.0F);
                local.Transform = matrix;
                Brush brush = new SolidBrush(Color.FromArgb(32, Color.Black));
                local.DrawString(message, this.Font, brush, base.ClientRectangle, format);
                local.Dispose();

                // Copy the result to the back buffer...
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                graphics.DrawImage(bitmap, this.ClientRectangle, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel);
                graphics.DrawString(message, this.Font, Brushes.Black, base.ClientRectangle, format);

                // Clean up...
                matrix.Dispose();
                brush.Dispose();
                local.Dispose();
                bitmap.Dispose();
            }
            catch (Exception) { }
        }

        /// <summary />
        private void DrawBackgroundImage(PaintEventArgs e)
        {
            // If the image is not cached or a size is unknown, GetTransform returns null and
            // nothing is sent to the host.
            string key = this.RequestImageKey(LayerType.Background, QualityType.Print);
            Matrix transform = this.GetTransform(key);
            if (transform == null)
            {
                return;
            }

            string bgFileName = cachedImage.GetImageFileName(key);
            this.OnPrintImage(new PrintImageEventArgs(bgFileName, transform));
        }

        #endregion

        /// <summary />
        private Matrix GetTransform(string key)
        {
            // Retrieve the filename of the background image...
            string bgFileName = cachedImage.GetImageFileName(key);
            // Returns null when the background is not cached, so callers skip drawing or
            // registering the image.
            if (bgFileName == null)
                return null;

            // Calculate the transform...
            DirectSmileProperties instance = this.Properties as DirectSmileProperties;
            int bgWidth = instance.BackgroundImageSize.Width;
            int bgHeight = instance.BackgroundImageSize.Height;
            // Any zero dimension returns null, which avoids division by zero in the scale below.
            if (this.Width == 0 || this.Height == 0 || bgWidth == 0 || bgHeight == 0)
            {
                return null;
            }

            float dpiX, dpiY;
            // Uses the resolution stored with the cached image; without one no transform is built.
            if (!cachedImage.GetImageResolution(key, out dpiX, out dpiY))
            {
                return null;
            }

            // The bounding box is in points, 72 per inch, and is converted to device pixels with
            // the control's DPI; the border is subtracted from both sides, and a negative border
            // counts as 0.
            const float printerDpi = 72;
            Graphics graphics = this.CreateGraphics();
            float dpiXTarget = graphics.DpiX;
            float dpiYTarget = graphics.DpiY;
            graphics.Dispose();

            float targetWidth = instance.BoundingBox.Width * dpiXTarget / printerDpi;
            float targetHeight = instance.BoundingBox.Height * dpiYTarget / printerDpi;
            targetWidth -= (float)Math.Max(0d, instance.Border.Size) * 2;
            targetHeight -= (float)Math.Max(0d, instance.Border.Size) * 2;

            Matrix transform = new Matrix();
            // Worked example: a 360 by 216 point box at 96 DPI is 480 by 288 pixels; a border of 4
            // leaves 472 by 280. Against a 944 by 560 background the first scale is 0.5, and a 300
            // DPI image adds 300/96 = 3.125, for a net scale of 1.5625 on each axis.
            transform.Scale(targetWidth / bgWidth, targetHeight / bgHeight);
            transform.Scale(dpiX / dpiXTarget, dpiY / dpiYTarget);

            return transform;
        }

        /// <summary />
        public override void PrintPrepare()
        {
            // Check if the connection is ready...
            if (printConnection == null)
            {
                // PrintInitialize must have connected successfully, because the background request
                // below is sent on this connection.
                throw (new Exception(GlobalizationTool.GetLocalizedString("ErrorFailedToConnect")));
            }

            // Get the path to the background file...
            string bgKey = this.RequestImageKey(LayerType.Background, QualityType.Print);
            string bgFileName = cachedImage.GetImageFileName(bgKey);
            if (bgFileName == null)
            {
                // Background image is not cached...
                // Create a key for the script...
                string scriptKey = CachedImage.CreateKey(this.properties.Host + "_" + this.properties.ImageSet, "BG", QualityType.Print);

                // Add to the list of keys to be removed from the cache on PrintFinalize...
                keysToRemove.Add(bgKey);
                keysToRemove.Add(scriptKey);

                // Request to background file...
                this.externalException = null;
                ImagePartnerRequest communicationPackage = new ImagePartnerRequest(true, this.properties.ShowSmilyDialog, false);
                // Uses the same resolution, watermark and quality as the print-quality foreground.
                ImageRequest request = new ImageRequest(scriptKey, this.properties.ImageSet, "BG", 300, ImageWatermark.None, ImageQuality.Ten);
                communicationPackage.AddImageRequest(request);
                printConnection.SendPartnerRequest(communicationPackage);

                // Wait for a response...
                do
                {
                    // Polls every 20 ms while keeping the UI responsive. It throws any exception
                    // stored by the response handler, and gives up with a localized error once 60
                    // seconds have passed since the request's timestamp.
                    if (this.externalException != null)
                        throw this.externalException;

                    Application.DoEvents();
                    this.Fire_PrintProgress();
                    System.Threading.Thread.Sleep(20);

                    TimeSpan span = DateTime.Now - request.TimeStamp;
                    if (span.TotalSeconds > 60)
                    {
                        throw (new Exception(GlobalizationTool.GetLocalizedString("ErrorImageRequestFailed")));
                    }

                    bgFileName = cachedImage.GetImageFileName(bgKey);

                } while (bgFileName == null);
            }

            // Send batch request if the job has been changed...
            int currentJobIndex = this.OnGetJobIndex();
            // When the host reports a new job index, the requests still queued are sent before
            // this page's request is added.
            if (currentJobIndex != this.jobIndex)
            {
                this.jobIndex = currentJobIndex;
                this.SendBatchRequest();
            }

            // Queue a request for this page's foreground...
            string fgKey = this.RequestImageKey(LayerType.Foreground, QualityType.Print);
            // A key that is already queued, meaning the same record with the same texts, is not
            // queued twice, so only one print request is sent for it.
            if (!printImageRequests.ContainsKey(fgKey))
            {
                ImageRequest fgRequest = this.CreateImageRequest(QualityType.Print);
                printImageRequests.Add(fgKey, fgRequest);
                printImageRequestsOrdered.Add(fgRequest);
            }

            // Queue a new printpage...
            Matrix transform = this.GetTransform(bgKey);
            // Without a transform the page is not registered, and no error is raised.
            if (transform == null)
            {
                return;
            }

            this.OnRegisterImage(new RegisterImageEventArgs(bgFileName, transform));
        }

        /// <summary>
        /// This method sets up the connection that will be used to request a preview...
        /// </summary>
        private void SetupPreviewConnection(bool sync)
        {
            // Asynchronous callers reconnect only when ConnectionRefreshNeeded is set; synchronous
            // callers reconnect whenever the connection is missing or not connected. For example,
            // a Thumbnail render with a live connection skips this block.
            if ((!sync && properties.ConnectionRefreshNeeded) || (sync && ((previewConnection == null) || (!previewConnection.Connected))))
            {
                // The flag is cleared before connecting, so a failed attempt is not repeated on
                // every paint; the failure is recorded as ConnectionFailed instead.
                properties.ConnectionRefreshNeeded = false;

                // Setup the connection for asychronous transfers...
                this.SetStatus(Status.EstablishingConnection);

                try
                {
                    // Make sure the preview connection has been disposed of...
                    this.DisposePreviewConnection();

                    // Connect the preview connection...
                    this.previewConnection = new DSConnection(this);
                    this.previewConnection.ConnectionChanged += new DSConnection.ConnectionChangedEventHandler(this.previewConnection_ConnectionChanged);
                    this.previewConnection.ResponseReceived += new DSConnection.ResponseReceivedEventHandler(this.previewConnection_ResponseReceived);
                    // Connect blocks until the connection is made. StartConnection returns at once
                    // and reports the result through previewConnection_ConnectionChanged.
                    if (sync)
                        this.previewConnection.Connect(this.properties.Host, int.Parse(this.properties.Port));
                    else
                        this.previewConnection.StartConnection(this.properties.Host, int.Parse(this.properties.Port));
                }
                catch (Exception ex)
                {
                    this.SetStatus(Status.ConnectionFailed, ex);
                }
            }
        }

        /// <summary />
        private void previewConnection_ConnectionChanged(DSConnection connection, Boolean connected)
        {
            // Losing the connection drops all pending requests; the status becomes Idle on connect
            // and ConnectionFailed on disconnect.
            if (!connected)
                this.previewImageRequests.Clear();
            this.SetStatus(connected ? Status.Idle : Status.ConnectionFailed);
        }

        /// <summary />
        private void DisposePreviewConnection()
        {
            // The table is cleared even when there is no connection, so requests stay pending only
            // while a connection exists.
            this.previewImageRequests.Clear();
            if (this.previewConnection != null)
            {
                this.previewConnection.ConnectionChanged -= new DSConnection.ConnectionChangedEventHandler(this.previewConnection_ConnectionChanged);
                this.previewConnection.ResponseReceived -= new DSConnection.ResponseReceivedEventHandler(this.previewConnection_ResponseReceived);
                this.previewConnection.Disconnect();
                this.previewConnection = null;
            }
        }

        /// <summary>
        /// Sends a background image request for all unknown images...
        /// </summary>
        private void SendBatchRequest()
        {
            // Requests whose key starts with the current host plus "_" go into one package and
            // leave the ordered list; all others stay queued. For example, with host "a", the keys
            // "a_x" and "b_y" send "a_x" and keep "b_y".
            ImagePartnerRequest communicationPackage = new ImagePartnerRequest(true, properties.ShowSmilyDialog, false);
            List<ImageRequest> imagesRemaining = new List<ImageRequest>();

            foreach (ImageRequest request in printImageRequestsOrdered)
            {
                if (request.Key.StartsWith(properties.Host + "_"))
                {
                    communicationPackage.AddImageRequest(request);
                }
                else
                {
                    imagesRemaining.Add(request);
                }
            }

            printImageRequestsOrdered = imagesRemaining;

            // An empty package is not sent. Otherwise the send runs through the delegate's
            // BeginInvoke on a pool thread, and failures come back through the callback.
            if (communicationPackage.GetCount() > 0)
            {
                SendPartnerRequestAsync asyncRequest = new SendPartnerRequestAsync(printConnection.SendPartnerRequest);
                asyncRequest.BeginInvoke(communicationPackage, new AsyncCallback(this.printConnection_SendPartnerRequestCallback),
                    null);
            }
        }

        /// <summary />
        private void printConnection_SendPartnerRequestCallback(IAsyncResult ar)
        {
            try
            {
                // EndInvoke rethrows any exception raised by the send. Storing it in
                // externalException lets the polling loops in Render and PrintPrepare throw it on
                // the UI thread.
                SendPartnerRequestAsync worker = (SendPartnerRequestAsync)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
                worker.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                this.externalException = ex;
            }
        }

        /// <summary />
        private void printConnection_ResponseReceived(DSConnection connection, ResponsePacket packet)
        {
            // A null connection is ignored without raising any error.
            if (connection == null)
                return;

            try
            {
                // A partner response carrying an error makes ProcessPartnerResponse throw. The
                // catch below stops the connection timer and stores the exception, so the waiting
                // loop in Render or PrintPrepare throws it. Image responses are cached at print
                // quality.
                if (packet is PartnerResponse)
                {
                    this.ProcessPartnerResponse(packet);
                }
                else if ((packet is BackgroundImageResponse) || (packet is ImageResponse))
                {
                    this.ProcessImageResponse(packet, QualityType.Print);
                }
            }
            catch (Exception ex)
            {
                connection.StopConnectionTimer();
                this.externalException = ex;
            }
        }

        /// <summary />
        private void SendPreviewRequest(bool sync)
        {
            if (this.previewConnection != null && this.previewConnection.Connected)
            {
                try
                {
                    // Update the set info if the connection has been refreshed...
                    this.UpdateSetInfo(this.previewConnection);

                    // Check if there is a request for the foreground already...
                    string fgKey = this.RequestImageKey(LayerType.Foreground, QualityType.Preview);
                    ImageRequest request;
                    bool alreadyRequested = this.previewImageRequests.TryGetValue(fgKey, out request);
                    // A pending request older than the preview timeout is dropped and sent again;
                    // a newer pending request is not duplicated.
                    if (alreadyRequested)
                    {
                        if ((DateTime.Now - request.TimeStamp).TotalSeconds > CONSTANTS.DSConnectionSettings.TimeoutForPreviewImageRequest)
                        {
                            this.previewImageRequests.Remove(fgKey);
                            alreadyRequested = false;
                        }
                    }
                    if (!alreadyRequested)
                    {
                        // Set connection state...
                        this.SetStatus(Status.SendingImageRequest);

                        ImagePartnerRequest communicationPackage = new ImagePartnerRequest(false, this.properties.ShowSmilyDialog, false);
                        ImageRequest fgRequest = this.CreateImageRequest(QualityType.Preview);
                        communicationPackage.AddImageRequest(fgRequest);
                        // The request is stored before the asynchronous send, so OnPrint already
                        // sees a pending request for this key on the next paint.
                        previewImageRequests.Add(fgKey, fgRequest);

                        SendPartnerRequestAsync asyncRequest = new SendPartnerRequestAsync(previewConnection.SendPartnerRequest);
                        asyncRequest.BeginInvoke(communicationPackage, new AsyncCallback(this.previewConnection_SendPartnerRequestCallback), null);
                    }
                    // In synchronous mode the method reads from the connection until the preview
                    // is cached, the status leaves SendingImageRequest, or 10 seconds pass. The
                    // response handler sets Idle, and a failed send sets ImageRequestFailed.
                    if (sync)
                    {
                        this.connectionStatus = Status.SendingImageRequest;

                        DateTime timeOut = DateTime.Now;

                        while ((!this.foreground.IsImageReady(QualityType.Preview)) && this.connectionStatus == Status.SendingImageRequest
                            && (DateTime.Now - timeOut).TotalSeconds < 10)
                        {
                            previewConnection.Receive();
                            System.Threading.Thread.Sleep(0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // These fields are set directly rather than through SetStatus, so no redraw
                    // happens and connection resets are not treated specially here.
                    this.connectionStatus = Status.ImageRequestFailed;
                    this.errorMessage = ex.Message;
                }
            }
        }

        /// <summary>
        /// Both requests use the key from RequestImageKey, so the pending table, the cache lookup
        /// and the response keys agree. Preview uses 120, a generic watermark and quality Five;
        /// print uses 300, no watermark and quality Ten. Any other quality returns null.
        /// </summary>
        private ImageRequest CreateImageRequest(QualityType quality)
        {
            switch (quality)
            {
                case QualityType.Preview:
                    return new ImageRequest(RequestImageKey(LayerType.Foreground, quality),
                        properties.ImageSet, properties.TextLayers.ToString(), 120, ImageWatermark.Generic, ImageQuality.Five);

                case QualityType.Print:
                    return new ImageRequest(RequestImageKey(LayerType.Foreground, quality),
                        properties.ImageSet, properties.TextLayers.ToString(), 300, ImageWatermark.None, ImageQuality.Ten);

                default:
                    return null;
            }
        }

        /// <summary />
        private void previewConnection_SendPartnerRequestCallback(IAsyncResult ar)
        {
            try
            {
                SendPartnerRequestAsync worker = (SendPartnerRequestAsync)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
                worker.EndInvoke(ar);
            }
            catch (Exception ex)
            {
                // A failed send goes through SetStatus, so a connection reset clears the requests
                // and asks for a reconnect instead of showing an error.
                this.SetStatus(Status.ImageRequestFailed, ex);
            }
        }

        /// <summary />
        private void previewConnection_ResponseReceived(DSConnection connection, ResponsePacket packet)
        {
            try
            {
                if (packet is PartnerResponse)
                {
                    this.ProcessPartnerResponse(packet);
                }
                else if (packet is ImageResponse)
                {
                    ImageResponse imageResponse = packet as ImageResponse;
                    // Image responses that arrive with no pending preview requests are not cached,
                    // but the status still returns to Idle. Otherwise each returned key is removed
                    // from the table before caching.
                    if (this.previewImageRequests.Count > 0)
                    {
                        // Remove the requests for this image from the pending requests...
                        foreach (string key in imageResponse.Keys)
                        {
                            this.previewImageRequests.Remove(key);
                        }

                        // Cache the image...
                        this.ProcessImageResponse(packet, QualityType.Preview);
                    }
                    this.SetStatus(Status.Idle);
                }
            }
            catch (Exception ex)
            {
                // Errors from a partner response or from caching become ImageRequestFailed with
                // the exception message, unless SetStatus detects a connection reset.
                this.SetStatus(Status.ImageRequestFailed, ex);
            }
        }

        #region ProcessResponse methods...

        private void ProcessPartnerResponse(ResponsePacket packet)
        {
            // Read the answer and check for an error...
            PartnerResponse partnerResponse = packet as PartnerResponse;
            XmlElement root = partnerResponse.XmlDoc.DocumentElement;
            // A root element other than "PartnerResponse" throws a localized error.
            if (root.Name != "PartnerResponse")
                throw new Exception(GlobalizationTool.GetLocalizedString("ErrorInvalidResponse"));

            foreach (XmlNode node in root.ChildNodes)
            {
                // Only the first Error child counts: a missing, empty or "OK" message ends the
                // check with no error, and any other message is thrown.
                if (node.Name == "Error")
                {
                    XmlAttribute messageAttribute = node.Attributes["Message"];
                    if (messageAttribute == null || string.IsNullOrEmpty(messageAttribute.Value) || messageAttribute.Value == "OK")
                        break;

                    string message = messageAttribute.Value;
                    bool canRetry = true;

                    XmlAttribute idAttribute = node.Attributes["ID"];
                    if (idAttribute != null)
                    {
                        int errorid = int.Parse(idAttribute.Value);
                        this.GetCleanErrorMessage(ref message, errorid);
                        if (errorid == 102)
                        {
                            canRetry = false;
                        }
                    }

                    Exception retVal = new Exception(message);
                    // The flag is stored in the exception's Data dictionary; it is false only for
                    // error ID 102.
                    retVal.Data["CanRetry"] = canRetry;
                    throw (retVal);
                }
            }
        }

        private void GetCleanErrorMessage(ref string errorMessage, int errorID)
        {
            switch (errorID)
            {
                // Turns a "Missing Char" console text into one localized entry per set and font
                // pair. Each segment is read from the "Set:", "Font:" and "] " markers. For
                // "Set:S1 Font:F1[a] " this gives set "S1", font "F1" and character "a", and the
                // rest of the text is parsed after "] ". If no segment can be parsed, the message
                // ends up empty.
                case -1:
                    // Missing characters...
                    if (errorMessage.StartsWith("Missing Char", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Dictionary<string, List<char>> missingChars = new Dictionary<string, List<char>>(); // Key = Set; Value = Character

                        while (errorMessage.Length > 0)
                        {
                            int sindx = errorMessage.IndexOf("Set:");
                            int findx = errorMessage.IndexOf("Font:");
                            int cindx = errorMessage.IndexOf("] ");
                            // Parsing stops when a marker is missing or the markers are out of
                            // order, so a final segment without a space after "]" is not counted.
                            if ((sindx < 0) || (findx <= sindx) || (cindx <= findx))
                                break; // Trailing characters perhaps...?

                            string setName = errorMessage.Substring(sindx + 4, findx - (sindx + 4) - 1);
                            string fntName = errorMessage.Substring(findx + 5, cindx - (findx + 5) - 2);
                            string chname = errorMessage.Substring(cindx - 1, 1);
                            if (chname.Length != 1)
                                break;
                            string name = setName + "; " + fntName;
                            if (!missingChars.ContainsKey(name))
                            {
                                missingChars.Add(name, new List<char>());
                            }
                            List<char> charsInSet = missingChars[name];
                            // Repeated characters for the same set and font are kept once, in the
                            // order they first appear.
                            if (charsInSet.IndexOf(chname[0]) < 0)
                            {
                                charsInSet.Add(chname[0]);
                            }
                            errorMessage = errorMessage.Substring(cindx + 2);
                        }

                        StringBuilder errorMessages = new StringBuilder();
                        string errorTpl = GlobalizationTool.GetLocalizedString("ErrorMissingCharacters");
                        foreach (KeyValuePair<string, List<char>> charsInSet in missingChars)
                        {
                            errorMessages.Append(errorMessages.Length > 0 ? ", " : "");
                            string chars = "";
                            foreach (char chname in charsInSet.Value)
                            {
                                chars += chname;
                            }
                            // For example, characters a and b for "S1; F1" fill the template with
                            // "\"ab\"" and "S1; F1"; entries for further pairs are joined with ",
                            // ".
                            errorMessages.Append(string.Format(errorTpl, "\"" + chars + "\"", charsInSet.Key));
                        }

                        errorMessage = errorMessages.ToString();
                    }
                    break;
                // IDs 101 and 102 are replaced by fixed localized texts; any other ID keeps the
                // console's message unchanged.
                case 101:
                    errorMessage = GlobalizationTool.GetLocalizedString("ErrorDongleDoesNotRespond");
                    break;
                case 102:
                    errorMessage = GlobalizationTool.GetLocalizedString("ErrorSmilysCouldNotBeDebited");
                    break;
            }
        }

        private void ProcessImageResponse(ResponsePacket packet, QualityType quality)
        {
            if (packet is BackgroundImageResponse)
            {
                // Register the background image in the right dictionary...
                BackgroundImageResponse response = packet as BackgroundImageResponse;

                // A background image is cached under a key made from the host and the response
                // name with no variable part, which matches RequestImageKey's background key when
                // the name equals the image set.
                string key = CachedImage.CreateKey(properties.Host + "_" + response.Name, null, quality);
                CachedImage.CacheImageData(response.DsBgImage.data, key);
            }
            else if (packet is ImageResponse)
            {
                // Register the foreground image in the right dictionary...
                ImageResponse response = packet as ImageResponse;
                // The same image data is cached under every key in the response, together with the
                // response's Left and Top offsets.
                foreach (string key in response.Keys)
                    CachedImage.CacheImageData(response.DsImage.data, key, response.Left, response.Top);
            }
        }

        #endregion

        private string RequestImageKey(LayerType layerType, QualityType quality)
        {
            // The background key has no text part. A print foreground key adds the identifier and
            // record number, so each record gets its own print image, while preview keys are
            // shared by all records with the same texts. SendBatchRequest selects requests by the
            // host plus "_" prefix of their keys.
            string varString = (layerType == LayerType.Background) ? null : properties.TextLayers.ToString();
            if (varString != null && quality == QualityType.Print)
                varString += properties.Identifier + this.RecordNumber.ToString();

            return CachedImage.CreateKey(properties.Host + "_" + properties.ImageSet, varString, quality);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose raises the Disposed event, which runs SoldaTro_Disposed and closes the
            // preview connection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            foreground = new ForegroundLayer();
            SuspendLayout();
            // 
            // foreground
            // 
            foreground.BackColor = System.Drawing.Color.Transparent;
            foreground.Dock = System.Windows.Forms.DockStyle.Fill;
            foreground.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            foreground.ForeColor = System.Drawing.Color.Black;
            foreground.Location = new System.Drawing.Point(0, 0);
            foreground.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            foreground.Name = "foreground";
            foreground.Size = new System.Drawing.Size(518, 292);
            foreground.TabIndex = 0;
            // 
            // SoldaTro
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            Controls.Add(foreground);
            this.Font = new System.Drawing.Font("Arial Black", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            this.ForeColor = System.Drawing.Color.Black;
            Icon_16x16 = global::PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Properties.Resources.DirectSmile_16x16;
            Icon_64x64 = global::PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Properties.Resources.DirectSmile_64x64;
            Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            Name = "SoldaTro";
            Size = new System.Drawing.Size(518, 292);
            ResumeLayout(false);

        }

        #endregion

    }
}
