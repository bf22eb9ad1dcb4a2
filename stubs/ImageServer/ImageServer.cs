// Stand-in of the image server (the "console") that the plug-in talks to. It serves a folder of
// image sets (a set = a background image and its text layers, in a .set file) on 127.0.0.1:
// discovery, folder listings with thumbnails, set info, and rendered images (the background with
// each layer's text, JPEG with the requested dpi). Previews are free; every print-quality image
// costs one credit. It starts with no credits and answers error 102 until AddCredits is called
// (only a test's own call does that).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net;

namespace ImageServer
{
    public class Server : IDisposable
    {
        const string Top = @"\Sets\";

        readonly string setsFolder;
        readonly TcpListener listener;
        readonly UdpClient discovery;
        readonly List<TcpClient> clients = new List<TcpClient>();
        int credits;

        public Server(int port, string setsFolder)
        {
            this.setsFolder = Path.GetFullPath(setsFolder);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            discovery = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port));
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>Credits left for print-quality images.</summary>
        public int Credits { get { lock (this) return credits; } }

        public void AddCredits(int count)
        {
            lock (this)
                credits += count;
        }

        public void Start()
        {
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(DiscoveryLoop) { IsBackground = true }.Start();
        }

        /// <summary>Closes every open connection, as a crashed server would.</summary>
        public void DropConnections()
        {
            lock (clients)
            {
                foreach (TcpClient client in clients)
                    client.Client.Close(0);
                clients.Clear();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            discovery.Close();
            DropConnections();
        }

        void DiscoveryLoop()
        {
            try
            {
                while (true)
                {
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] request = discovery.Receive(ref remote);
                    if (Encoding.ASCII.GetString(request) != DSConnection.DiscoverRequest)
                        continue;
                    byte[] answer = Encoding.ASCII.GetBytes(DSConnection.DiscoverAnswer);
                    discovery.Send(answer, answer.Length, remote);
                }
            }
            catch (Exception)
            {
                // Closed.
            }
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients)
                        clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // Stopped.
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                Write(stream, DSConnection.FrameType.Status, w => w.Write(0));
                while (true)
                {
                    KeyValuePair<DSConnection.FrameType, byte[]> frame = DSConnection.ReadFrame(stream);
                    XmlDocument request = new XmlDocument();
                    request.LoadXml(new BinaryReader(new MemoryStream(frame.Value), Encoding.UTF8).ReadString());
                    switch (frame.Key)
                    {
                        case DSConnection.FrameType.SetInfoRequest:
                            WriteXml(stream, DSConnection.FrameType.SetInfoResponse, SetInfo(request.DocumentElement.GetAttribute("Path")));
                            break;
                        case DSConnection.FrameType.TemplateRequest:
                            WriteXml(stream, DSConnection.FrameType.TemplateResponse, Template(request.DocumentElement.GetAttribute("Root")));
                            break;
                        case DSConnection.FrameType.PartnerRequest:
                            Partner(stream, request.DocumentElement);
                            break;
                        default:
                            Write(stream, DSConnection.FrameType.Message, w => { w.Write(1); w.Write(2); w.Write("Unknown request"); });
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // The client went away.
            }
            finally
            {
                lock (clients)
                    clients.Remove(client);
                client.Close();
            }
        }

        static void Write(Stream stream, DSConnection.FrameType type, Action<BinaryWriter> body)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms, Encoding.UTF8);
            body(bw);
            bw.Flush();
            DSConnection.WriteFrame(stream, type, ms.ToArray());
        }

        static void WriteXml(Stream stream, DSConnection.FrameType type, string xml)
        {
            Write(stream, type, w => w.Write(xml));
        }

        /// <summary>The file or folder of a server path such as \Sets\Cards\Birthday.set, or null outside the sets.</summary>
        string Local(string path)
        {
            if (path == null || !path.StartsWith(Top, StringComparison.OrdinalIgnoreCase))
                return null;
            string local = Path.GetFullPath(Path.Combine(setsFolder, path.Substring(Top.Length).Replace('\\', Path.DirectorySeparatorChar)));
            return local.StartsWith(setsFolder) ? local : null;
        }

        static string Element(string name, params string[] attributes)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement e = doc.CreateElement(name);
            for (int i = 0; i + 1 < attributes.Length; i += 2)
                e.SetAttribute(attributes[i], attributes[i + 1]);
            return e.OuterXml;
        }

        class ImageSet
        {
            internal Bitmap Background;
            internal List<XmlElement> Layers = new List<XmlElement>();
        }

        ImageSet Load(string path)
        {
            string file = Local(path);
            if (file == null || !File.Exists(file))
                return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            ImageSet set = new ImageSet();
            set.Background = new Bitmap(Path.Combine(Path.GetDirectoryName(file), doc.DocumentElement.GetAttribute("Background")));
            foreach (XmlElement layer in doc.DocumentElement.GetElementsByTagName("Layer"))
                set.Layers.Add(layer);
            return set;
        }

        string SetInfo(string path)
        {
            ImageSet set = Load(path);
            if (set == null)
                return Element("Error", "Message", "Image set not found: " + path);
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("SetInfoResponse");
            root.SetAttribute("Width", set.Background.Width.ToString());
            root.SetAttribute("Height", set.Background.Height.ToString());
            XmlElement layers = doc.CreateElement("Layers");
            foreach (XmlElement layer in set.Layers)
            {
                XmlElement l = doc.CreateElement("Layer");
                l.SetAttribute("Type", layer.GetAttribute("Type"));
                l.SetAttribute("Name", layer.GetAttribute("Name"));
                layers.AppendChild(l);
            }
            root.AppendChild(layers);
            set.Background.Dispose();
            return root.OuterXml;
        }

        string Template(string root)
        {
            string folder = Local(root);
            XmlDocument doc = new XmlDocument();
            XmlElement response = doc.CreateElement("TemplateResponse");
            response.SetAttribute("Path", root);
            if (folder == null || !Directory.Exists(folder))
            {
                response.SetAttribute("Status", "Folder not found");
                return response.OuterXml;
            }
            response.SetAttribute("Status", "OK");
            foreach (string sub in Directory.GetDirectories(folder).OrderBy(d => d))
            {
                XmlElement e = doc.CreateElement("SubFolder");
                e.SetAttribute("Name", root + Path.GetFileName(sub) + @"\");
                e.SetAttribute("Alias", Path.GetFileName(sub));
                response.AppendChild(e);
            }
            foreach (string file in Directory.GetFiles(folder, "*.set").OrderBy(f => f))
            {
                XmlElement e = doc.CreateElement("File");
                e.SetAttribute("Name", root + Path.GetFileName(file));
                e.SetAttribute("Alias", Path.GetFileName(file));
                ImageSet set = Load(root + Path.GetFileName(file));
                using (Bitmap thumbnail = new Bitmap(set.Background, 64, 64 * set.Background.Height / set.Background.Width))
                using (MemoryStream ms = new MemoryStream())
                {
                    thumbnail.Save(ms, ImageFormat.Png);
                    e.InnerText = Convert.ToBase64String(ms.ToArray());
                }
                set.Background.Dispose();
                response.AppendChild(e);
            }
            return response.OuterXml;
        }

        void Partner(Stream stream, XmlElement request)
        {
            List<XmlElement> images = request.GetElementsByTagName("Image").Cast<XmlElement>().ToList();
            int charged = images.Count(i => i.GetAttribute("Watermark") == "0");
            int available;
            bool paid;
            lock (this)
            {
                available = credits;
                paid = charged <= credits;
                if (paid && request.GetAttribute("Preflight") != "On")
                    credits -= charged;
            }
            string counts = Element("PartnerResponse", "ChargedSmilys", charged.ToString(), "AvailableSmilys", available.ToString());
            if (!paid)
            {
                WriteXml(stream, DSConnection.FrameType.Xml, counts.Replace("/>", "><Error ID=\"102\" Message=\"Smilys could not be debited\" /></PartnerResponse>"));
                return;
            }
            if (request.GetAttribute("Preflight") != "On")
            {
                ImageSet first = null;
                foreach (XmlElement image in images)
                {
                    ImageSet set = Load(image.GetAttribute("SetFilename"));
                    if (set == null)
                    {
                        WriteXml(stream, DSConnection.FrameType.Xml, "<PartnerResponse><Error Message=\"Image set not found: " + image.GetAttribute("SetFilename") + "\" /></PartnerResponse>");
                        return;
                    }
                    int dpi = int.Parse(image.GetAttribute("DPI"));
                    byte[] jpeg = Render(set, image.GetAttribute("TextInImage"), image.GetAttribute("Watermark") != "0", dpi, int.Parse(image.GetAttribute("Quality")));
                    Write(stream, DSConnection.FrameType.Image, w =>
                    {
                        w.Write(0);
                        w.Write(0);
                        w.Write(set.Background.Width);
                        w.Write(set.Background.Height);
                        w.Write(image.GetAttribute("ID"));
                        w.Write(jpeg.Length);
                        w.Write(jpeg);
                    });
                    if (first == null)
                        first = set;
                    else
                        set.Background.Dispose();
                }
                if (first != null)
                {
                    byte[] jpeg = Render(first, null, false, int.Parse(images[0].GetAttribute("DPI")), 10);
                    Write(stream, DSConnection.FrameType.BackgroundImage, w =>
                    {
                        w.Write(first.Background.Width);
                        w.Write(first.Background.Height);
                        w.Write(images[0].GetAttribute("SetFilename"));
                        w.Write(jpeg.Length);
                        w.Write(jpeg);
                    });
                    first.Background.Dispose();
                }
            }
            WriteXml(stream, DSConnection.FrameType.Xml, counts);
        }

        /// <summary>The background with each layer's text (texts separated by \#), as JPEG with its dpi.</summary>
        static byte[] Render(ImageSet set, string text, bool watermark, int dpi, int quality)
        {
            using (Bitmap bitmap = new Bitmap(set.Background.Width, set.Background.Height, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(set.Background, 0, 0, bitmap.Width, bitmap.Height);
                    string[] texts = text == null ? new string[0] : text.Split(new[] { @"\#" }, StringSplitOptions.None);
                    for (int i = 0; i < texts.Length && i < set.Layers.Count; i++)
                    {
                        XmlElement layer = set.Layers[i];
                        using (Font font = new Font(FontFamily.GenericSansSerif, float.Parse(layer.GetAttribute("Size")), GraphicsUnit.Pixel))
                            g.DrawString(texts[i], font, Brushes.Black, float.Parse(layer.GetAttribute("X")), float.Parse(layer.GetAttribute("Y")));
                    }
                    if (watermark)
                    {
                        g.TranslateTransform(bitmap.Width / 2f, bitmap.Height / 2f);
                        g.RotateTransform(-30);
                        using (Font font = new Font(FontFamily.GenericSansSerif, bitmap.Height / 6f, GraphicsUnit.Pixel))
                        using (Brush brush = new SolidBrush(Color.FromArgb(64, Color.Gray)))
                        using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                            g.DrawString("PREVIEW", font, brush, 0, 0, format);
                    }
                }
                ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                EncoderParameters parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Math.Min(100, quality * 10));
                MemoryStream ms = new MemoryStream();
                bitmap.Save(ms, codec, parameters);
                return WithDpi(ms.ToArray(), dpi);
            }
        }

        /// <summary>Writes the resolution into the JFIF header (APP0: units 1 = dots per inch, X and Y density).</summary>
        static byte[] WithDpi(byte[] jpeg, int dpi)
        {
            if (jpeg[2] == 0xFF && jpeg[3] == 0xE0 && jpeg[6] == (byte)'J')
            {
                jpeg[13] = 1;
                jpeg[14] = (byte)(dpi >> 8);
                jpeg[15] = (byte)dpi;
                jpeg[16] = (byte)(dpi >> 8);
                jpeg[17] = (byte)dpi;
            }
            return jpeg;
        }
    }
}
