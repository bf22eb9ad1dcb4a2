/*
 * Keeps one TCP session to the image server. Connect waits for a status greeting, publishes the
 * client and stream, then starts a background reader that decodes each frame. Decoded Xml, Image
 * and BackgroundImage frames go into `packets`, for ResponseReceived. SetInfo and Template
 * responses and server messages go into `replies`, where Request waits for them. The `packets`
 * queue is the single lock and monitor for both queues and the connection fields. Every change to
 * them is pulsed so that waiting requests recheck. SendDiscover is a separate static UDP probe
 * that collects the servers that answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using WelmeTro;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net
{
    /// <summary>
    /// A TCP connection to the image server (the console). Every message is a frame: one byte
    /// with the frame type, a little-endian Int32 with the body length, then the body, written
    /// with BinaryWriter (strings length-prefixed UTF-8). A reader thread queues the packets
    /// that arrive; they reach ResponseReceived through Receive, the connection timer, or (after
    /// StartConnection) the owner's UI thread.
    /// </summary>
    internal class DSConnection
    {
        #region Nested types...

        internal delegate void ResponseReceivedEventHandler(DSConnection connection, ResponsePacket packet);
        internal delegate void ConnectionChangedEventHandler(DSConnection connection, bool connected);

        /// <summary>
        /// Values 1 to 3 are only written by Send. Values 10 to 16 are read by ReadFrame and
        /// decoded in ToPacket. Status has no case there, so a status frame after the greeting
        /// gives neither a packet nor a reply.
        /// </summary>
        internal enum FrameType : byte
        {
            PartnerRequest = 1,
            SetInfoRequest = 2,
            TemplateRequest = 3,
            Xml = 10,
            Image = 11,
            BackgroundImage = 12,
            Status = 13,
            Message = 14,
            SetInfoResponse = 15,
            TemplateResponse = 16
        }

        #endregion

        #region Variables...

        // The name of the setting (an environment variable) that holds the address discovery is sent to...
        internal const string DiscoveryAddressSetting = "DS_DISCOVERY_ADDRESS";

        // The text of a discovery datagram and of the server's answer...
        internal const string DiscoverRequest = "DSDISCOVER";
        /// <summary>
        /// An answer counts only if its whole datagram, read as ASCII, equals this text exactly.
        /// </summary>
        internal const string DiscoverAnswer = "DSSERVER";

        /// <summary>
        /// Used only by PostToOwner. It may be null, and then posted work runs on the calling
        /// thread.
        /// </summary>
        private readonly Control owner;
        private TcpClient client = null;
        private NetworkStream stream = null;
        /// <summary>
        /// Volatile because Connected and Send read it without taking the lock, while the reader
        /// thread and Disconnect write it.
        /// </summary>
        private volatile bool connected = false;

        // True after StartConnection: packets are delivered on the owner's thread without Receive...
        private bool deliverToOwner = false;

        // Packets for ResponseReceived, and the replies the synchronous requests wait for...
        private readonly Queue<ResponsePacket> packets = new Queue<ResponsePacket>();
        /// <summary>
        /// Each entry pairs the frame type with its decoded text. Request drains this queue and
        /// discards entries that are neither its reply type nor a Message.
        /// </summary>
        private readonly Queue<KeyValuePair<FrameType, string>> replies = new Queue<KeyValuePair<FrameType, string>>();

        /// <summary>
        /// Created lazily by the first StartConnectionTimer and reused after that; Stop only pauses
        /// it.
        /// </summary>
        private System.Windows.Forms.Timer connectionTimer = null;

        #endregion

        /// <summary>
        /// Raised only from Receive, on whichever thread calls Receive.
        /// </summary>
        internal event ResponseReceivedEventHandler ResponseReceived;
        /// <summary>
        /// Raised only through PostToOwner. It reports the outcome of StartConnection, and a
        /// dropped connection when the reader sees one while deliverToOwner is set.
        /// </summary>
        internal event ConnectionChangedEventHandler ConnectionChanged;

        internal DSConnection(Control owner)
        {
            this.owner = owner;
        }

        internal bool Connected
        {
            get { return this.connected; }
        }

        #region Connecting...

        /// <summary>
        /// Connects synchronously; the server greets with a status packet...
        /// </summary>
        internal void Connect(string host, int port)
        {
            // Created outside the try so that the catch can close it whether the connect or the
            // handshake fails.
            TcpClient tcp = new TcpClient();
            NetworkStream ns;
            try
            {
                tcp.Connect(host, port);
                ns = tcp.GetStream();
                // The setting is in seconds and ReadTimeout is in milliseconds. A server that
                // accepts but never greets then causes an IOException instead of an endless block.
                ns.ReadTimeout = CONSTANTS.DSConnectionSettings.TimeoutForSetInfoRequest * 1000;
                // The greeting is read here, before the reader thread exists, so ReadLoop never
                // sees it. Its body is ignored.
                KeyValuePair<FrameType, byte[]> greeting = ReadFrame(ns);
                if (greeting.Key != FrameType.Status)
                    throw new IOException("The server did not greet with a status.");
                // After the handshake, reads block with no limit, because the reader thread waits
                // between frames.
                ns.ReadTimeout = Timeout.Infinite;

                // The fields are published together under the shared lock, so Send, Request and
                // ReadLoop never see a stream without `connected` set.
                lock (this.packets)
                {
                    this.client = tcp;
                    this.stream = ns;
                    this.connected = true;
                }
            }
            catch (Exception)
            {
                tcp.Close();
                // The original exception reaches the caller. StartConnection turns it into success
                // = false.
                throw;
            }

            // The reader gets its own stream as an argument instead of reading the field. After
            // Disconnect or a later Connect it can tell that its stream is no longer current. It
            // is a background thread, so it does not keep the process alive.
            Thread reader = new Thread(this.ReadLoop);
            reader.IsBackground = true;
            reader.Start(ns);
        }

        /// <summary>
        /// Connects on a pool thread and returns at once; ConnectionChanged tells the outcome...
        /// </summary>
        internal void StartConnection(string host, int port)
        {
            // Set before the work item runs, so the reader started inside Connect already posts
            // packets to the owner.
            this.deliverToOwner = true;
            ThreadPool.QueueUserWorkItem(delegate
            {
                bool success = true;
                try
                {
                    this.Connect(host, port);
                }
                catch (Exception)
                {
                    success = false;
                }
                // Only a success flag reaches the handler; the exception from Connect is dropped.
                this.PostToOwner(delegate { this.OnConnectionChanged(success); });
            });
        }

        /// <summary>
        /// Closes the connection; safe to call on a connection that never connected, and twice...
        /// </summary>
        internal void Disconnect()
        {
            // Stopped first, so no later timer tick runs Receive on a closed connection.
            this.StopConnectionTimer();
            TcpClient tcp;
            lock (this.packets)
            {
                tcp = this.client;
                this.client = null;
                this.stream = null;
                this.connected = false;
                // Wakes any Request waiting in Monitor.Wait. It then sees `connected` false and
                // throws the ConnectionReset IOException.
                Monitor.PulseAll(this.packets);
            }
            // Closed outside the lock. Closing makes the reader's blocked Read throw. The stream
            // field is already null, so ReadLoop treats this as a deliberate close and raises no
            // ConnectionChanged(false). A second call finds tcp null and does nothing.
            if (tcp != null)
                tcp.Close();
        }

        private void OnConnectionChanged(bool isConnected)
        {
            // Copied to a local, so a handler removed between the null check and the call cannot
            // cause a NullReferenceException.
            ConnectionChangedEventHandler handler = this.ConnectionChanged;
            if (handler != null)
                handler(this, isConnected);
        }

        private void PostToOwner(MethodInvoker method)
        {
            // Without a window handle there is no UI thread to marshal to...
            if (this.owner != null && this.owner.IsHandleCreated)
            {
                try
                {
                    // BeginInvoke only queues the call, so the reader thread goes on reading while
                    // the UI thread handles the packet.
                    this.owner.BeginInvoke(method);
                    return;
                }
                catch (InvalidOperationException) { }
            }
            // Runs on the current thread, the pool thread or the reader thread. Handlers must then
            // cope with being called off the UI thread.
            method();
        }

        #endregion

        #region Receiving...

        private void ReadLoop(object state)
        {
            NetworkStream ns = (NetworkStream)state;
            try
            {
                while (true)
                {
                    // Blocks until a whole frame, header and body, has arrived.
                    KeyValuePair<FrameType, byte[]> frame = ReadFrame(ns);
                    string reply;
                    ResponsePacket packet = ToPacket(frame, out reply);
                    lock (this.packets)
                    {
                        // A frame that gives neither a packet nor a reply, such as a status, is
                        // dropped, but it still pulses waiters.
                        if (packet != null)
                            this.packets.Enqueue(packet);
                        else if (reply != null)
                            this.replies.Enqueue(new KeyValuePair<FrameType, string>(frame.Key, reply));
                        Monitor.PulseAll(this.packets);
                    }
                    // Posts one Receive per packet. Since one Receive drains the whole queue,
                    // later posted calls can find it empty and return at once.
                    if (packet != null && this.deliverToOwner)
                        this.PostToOwner(this.Receive);
                }
            }
            catch (Exception)
            {
                // The connection dropped or was closed...
            }

            bool dropped;
            lock (this.packets)
            {
                // A drop counts only if this reader's stream is still the current one. After
                // Disconnect, or a newer Connect, the field no longer matches, and the end is
                // silent.
                dropped = this.stream == ns;
                if (dropped)
                    this.connected = false;
                // Pulsing here lets a waiting Request fail at once on a lost connection instead of
                // running to its timeout.
                Monitor.PulseAll(this.packets);
            }
            if (dropped && this.deliverToOwner)
                this.PostToOwner(delegate { this.OnConnectionChanged(false); });
        }

        /// <summary>
        /// Raises ResponseReceived on the calling thread for every packet that has arrived...
        /// </summary>
        internal void Receive()
        {
            while (true)
            {
                ResponsePacket packet;
                // The lock covers only the dequeue, so handlers run unlocked. A handler may call
                // Request, which needs the same lock, or call Receive again.
                lock (this.packets)
                {
                    if (this.packets.Count == 0)
                        return;
                    packet = this.packets.Dequeue();
                }
                // Read again for every packet, so a handler added or removed during delivery takes
                // effect for the next packet.
                ResponseReceivedEventHandler handler = this.ResponseReceived;
                if (handler != null)
                    handler(this, packet);
            }
        }

        /// <summary>
        /// Receives on the owner's UI thread for loops that never call Receive...
        /// </summary>
        internal void StartConnectionTimer()
        {
            if (this.connectionTimer == null)
            {
                this.connectionTimer = new System.Windows.Forms.Timer();
                // Polls about 50 times a second. A Forms timer ticks on the thread that owns the
                // message loop, so Receive and the handlers run there.
                this.connectionTimer.Interval = 20;
                this.connectionTimer.Tick += delegate { this.Receive(); };
            }
            this.connectionTimer.Start();
        }

        internal void StopConnectionTimer()
        {
            if (this.connectionTimer != null)
                this.connectionTimer.Stop();
        }

        /// <summary>
        /// Decodes a frame into a packet for ResponseReceived, or into the text of a reply (null for a status)...
        /// </summary>
        private static ResponsePacket ToPacket(KeyValuePair<FrameType, byte[]> frame, out string reply)
        {
            // The reader uses UTF-8 with BinaryReader's 7-bit length prefix, the same format Send
            // writes. For example, the bytes 03 61 62 63 read as "abc". A body shorter than its
            // fields throws EndOfStreamException, which ends ReadLoop.
            BinaryReader br = new BinaryReader(new MemoryStream(frame.Value), Encoding.UTF8);
            reply = null;
            switch (frame.Key)
            {
                case FrameType.SetInfoResponse:
                case FrameType.TemplateResponse:
                    // Request returns this text, and the caller wraps it in a response object.
                    reply = br.ReadString();
                    return null;

                case FrameType.Message:
                    DSMessage message = new DSMessage();
                    // Code and severity are read only to reach the text field. Only the text goes
                    // to replies, where Request throws it as an Exception.
                    message.code = br.ReadInt32();
                    message.severity = br.ReadInt32();
                    message.data = br.ReadString();
                    reply = message.data;
                    return null;

                case FrameType.Xml:
                    DSXML xml = new DSXML();
                    xml.xml = br.ReadString();
                    return new PartnerResponse(xml);

                // Layout: four Int32 values (x, y, w, h), a length-prefixed key string, then an
                // Int32 byte count followed by that many bytes.
                case FrameType.Image:
                    DSImage image = new DSImage();
                    image.x = br.ReadInt32();
                    image.y = br.ReadInt32();
                    image.w = br.ReadInt32();
                    image.h = br.ReadInt32();
                    image.key = br.ReadString();
                    image.data = br.ReadBytes(br.ReadInt32());
                    return new ImageResponse(image);

                // Like Image, but without a position: w and h, the name, then the counted bytes.
                case FrameType.BackgroundImage:
                    DSBGImage bgImage = new DSBGImage();
                    bgImage.w = br.ReadInt32();
                    bgImage.h = br.ReadInt32();
                    bgImage.name = br.ReadString();
                    bgImage.data = br.ReadBytes(br.ReadInt32());
                    return new BackgroundImageResponse(bgImage);

                // Covers Status and the request types: no packet and no reply.
                default:
                    return null;
            }
        }

        #endregion

        #region Sending...

        internal void SendPartnerRequest(PartnerRequest request)
        {
            // Sends without waiting. The server's answer comes back as an Xml frame and reaches
            // ResponseReceived as a PartnerResponse.
            this.Send(FrameType.PartnerRequest, request.ToXmlDocument().OuterXml);
        }

        internal SetInfoResponse SendSetInfoRequest(SetInfoRequest request)
        {
            // Blocks the calling thread until the reply arrives, a server message arrives, the
            // connection drops, or the timeout runs out.
            return new SetInfoResponse(this.Request(FrameType.SetInfoRequest, "Path", request.Path, FrameType.SetInfoResponse,
                CONSTANTS.DSConnectionSettings.TimeoutForSetInfoRequest));
        }

        internal TemplateResponse SendTemplateRequest(TemplateRequest request)
        {
            return new TemplateResponse(this.Request(FrameType.TemplateRequest, "Root", request.Root, FrameType.TemplateResponse,
                CONSTANTS.DSConnectionSettings.TimeoutForTemplateRequest));
        }

        /// <summary>
        /// Sends a request and waits for its reply; a message from the server ends the wait as an error...
        /// </summary>
        private string Request(FrameType type, string attribute, string value, FrameType replyType, int timeoutSeconds)
        {
            // The request is one element named as its type, such as <SetInfoRequest Path="..."/>...
            XmlDocument xml = new XmlDocument();
            // The element is named after the enum. For example, SetInfoRequest with Path C:\a
            // gives <SetInfoRequest Path="C:\a" />. SetAttribute escapes the value.
            XmlElement root = xml.CreateElement(type.ToString());
            root.SetAttribute(attribute, value);
            xml.AppendChild(root);

            // Cleared before sending, so a late reply to an earlier timed-out request is not taken
            // as this one's answer. A reply that arrives right after Send is still kept.
            lock (this.packets)
                this.replies.Clear();
            this.Send(type, xml.OuterXml);

            // The deadline is fixed once. Each wake-up recomputes only the time left.
            DateTime timeOut = DateTime.Now.AddSeconds(timeoutSeconds);
            lock (this.packets)
            {
                while (true)
                {
                    while (this.replies.Count > 0)
                    {
                        KeyValuePair<FrameType, string> reply = this.replies.Dequeue();
                        // The first reply of the expected type wins. Replies of other types
                        // drained before it are lost.
                        if (reply.Key == replyType)
                            return reply.Value;
                        // A server message that arrives during the wait fails this request with
                        // the message text.
                        if (reply.Key == FrameType.Message)
                            throw new Exception(reply.Value);
                    }
                    if (!this.connected)
                        throw ConnectionReset(null);
                    // PulseAll wakes this thread for every frame, not just for replies, so the
                    // remaining time is recomputed on every pass.
                    TimeSpan left = timeOut - DateTime.Now;
                    if (left <= TimeSpan.Zero)
                        throw new TimeoutException("The image server did not answer in time.");
                    // Wait releases the lock, so the reader can enqueue. It returns on a pulse or
                    // when the time left runs out, and the loop then rechecks.
                    Monitor.Wait(this.packets, left);
                }
            }
        }

        private void Send(FrameType type, string xml)
        {
            // The XML is written as one length-prefixed UTF-8 string, the form ToPacket reads with
            // ReadString.
            MemoryStream body = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(body, Encoding.UTF8);
            bw.Write(xml);
            bw.Flush();

            // A snapshot of the field, so a Disconnect that nulls it after this check cannot cause
            // a null reference during the write.
            NetworkStream ns = this.stream;
            if (ns == null || !this.connected)
                throw ConnectionReset(null);
            try
            {
                // Locking the stream keeps frames written from different threads from interleaving
                // their bytes.
                lock (ns)
                    WriteFrame(ns, type, body.ToArray());
            }
            catch (Exception ex)
            {
                // Marks the connection lost at once, so later Sends and Requests fail without
                // trying to write.
                this.connected = false;
                throw ConnectionReset(ex);
            }
        }

        /// <summary>
        /// A dropped connection surfaces as an IOException around a SocketException with ConnectionReset...
        /// </summary>
        private static IOException ConnectionReset(Exception cause)
        {
            // Only the cause's message is kept. The inner exception is always a new
            // SocketException with ConnectionReset, so callers can test for a drop by checking
            // that code.
            return new IOException(cause == null ? "The connection to the image server was reset." : cause.Message,
                new SocketException((int)SocketError.ConnectionReset));
        }

        #endregion

        #region Frames...

        internal static void WriteFrame(Stream stream, FrameType type, byte[] body)
        {
            // The header is 5 bytes: the type byte, then the body length.
            byte[] frame = new byte[5 + body.Length];
            frame[0] = (byte)type;
            // BitConverter uses the machine's byte order, which is little-endian on x86 and x64.
            // For example, a 300-byte body gives 2C 01 00 00.
            BitConverter.GetBytes(body.Length).CopyTo(frame, 1);
            body.CopyTo(frame, 5);
            // Header and body go out in a single Write, then a Flush.
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        internal static KeyValuePair<FrameType, byte[]> ReadFrame(Stream stream)
        {
            byte[] header = ReadExactly(stream, 5);
            // The length is bytes 1 to 4 of the header, read in the same byte order WriteFrame
            // used. A length of 0 gives an empty body without reading.
            int length = BitConverter.ToInt32(header, 1);
            return new KeyValuePair<FrameType, byte[]>((FrameType)header[0], ReadExactly(stream, length));
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                // Read can return fewer bytes than asked for, so the loop keeps reading until
                // `count` bytes have arrived.
                int read = stream.Read(buffer, offset, count - offset);
                // Zero means the peer closed the stream. The exception ends ReadLoop, or makes
                // Connect fail during the greeting.
                if (read == 0)
                    throw new EndOfStreamException();
                offset += read;
            }
            return buffer;
        }

        #endregion

        #region Discovery...

        /// <summary>
        /// Sends a discovery datagram and collects the servers that answer within the discovery timeout.
        /// The datagram goes to the address of the setting DS_DISCOVERY_ADDRESS (this machine when it
        /// is not set), whatever destination the caller names...
        /// </summary>
        internal static List<IPEndPoint> SendDiscover(IPAddress dest, int port)
        {
            string setting = Environment.GetEnvironmentVariable(DiscoveryAddressSetting);
            // A value that is not an IP address throws FormatException from IPAddress.Parse.
            IPAddress target = string.IsNullOrEmpty(setting) ? IPAddress.Loopback : IPAddress.Parse(setting);

            List<IPEndPoint> result = new List<IPEndPoint>();
            // Bound to any local address on a port the system picks; answers come back to that
            // port.
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                byte[] datagram = Encoding.ASCII.GetBytes(DiscoverRequest);
                udp.Send(datagram, datagram.Length, new IPEndPoint(target, port));

                DateTime timeOut = DateTime.Now.AddSeconds(CONSTANTS.DSConnectionSettings.TimeoutForDiscovery);
                while (DateTime.Now < timeOut)
                {
                    // Set to the remaining milliseconds before each receive, with a minimum of 1,
                    // because 0 would mean wait forever. For example, 250.7 ms left gives 250.
                    udp.Client.ReceiveTimeout = Math.Max(1, (int)(timeOut - DateTime.Now).TotalMilliseconds);
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] answer;
                    try
                    {
                        answer = udp.Receive(ref remote);
                    }
                    catch (SocketException ex)
                    {
                        // A timeout means the discovery window is over, so collection stops.
                        if (ex.SocketErrorCode == SocketError.TimedOut || ex.SocketErrorCode == SocketError.WouldBlock)
                            break;
                        // On Windows, an ICMP port-unreachable reply to the datagram shows up as
                        // ConnectionReset on a later receive. It is skipped and receiving goes on.
                        if (ex.SocketErrorCode == SocketError.ConnectionReset)
                            continue;
                        throw;
                    }
                    // The endpoint keeps the answer's address but uses the caller's port, not the
                    // answer's source port.
                    IPEndPoint server = new IPEndPoint(remote.Address, port);
                    // IPEndPoint equality compares both address and port, so a server that answers
                    // twice is listed once.
                    if (Encoding.ASCII.GetString(answer) == DiscoverAnswer && !result.Contains(server))
                        result.Add(server);
                }
            }
            return result;
        }

        #endregion
    }
}
