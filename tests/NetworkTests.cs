/*
 * Exercises the plug-in's network side against the image server on loopback: live preview on a
 * shown form, the set-browsing dialog, broadcast discovery and the raw connection's requests.
 * Results show up later, so tests poll with Pump, which processes pending window messages between
 * checks until a condition holds or 20 seconds pass. Private fields and button handlers are
 * reached by reflection through Get and Call, and each test gets its own server from the
 * constructor, stopped in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PelmeTec.Netherlands;
using PelmeTec.Netherlands.PrintShopMail60.Plugins;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Design;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net;
using Xunit;

namespace Tests
{
    /// <summary>The plug-in and its connection against the image server stand-in on 127.0.0.1.</summary>
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Four levels up from the test output folder to the sets the image server serves;
        /// HostTests uses the same path.
        /// </summary>
        internal static readonly string Sets = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "ImageServer", "Sets");

        readonly ImageServer.Server server = new ImageServer.Server(0, Sets);

        public NetworkTests()
        {
            // Fixes the language so messages come out in the English the assertions compare
            // against.
            GLOBALS.LanguageCode = "en-US";
            server.Start();
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>Pumps the UI thread until the condition holds (at most 20 s).</summary>
        internal static bool Pump(Func<bool> condition)
        {
            // The condition is checked once more after the loop, so a timeout returns false and
            // the caller's Assert.True fails.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>Renders the plug-in as the host's view does, into a white bitmap.</summary>
        internal static Bitmap Render(PsmPlugin plugin)
        {
            Bitmap bitmap = new Bitmap(plugin.Width, plugin.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                // The plug-in draws through a device context; it must be released before the using
                // block ends, as the Graphics can't be drawn on while it is held.
                IntPtr hdc = g.GetHdc();
                plugin.Render(RenderType.SaveDialog, hdc);
                g.ReleaseHdc(hdc);
            }
            return bitmap;
        }

        internal static SoldaTro OnForm(string host, int port, string imageSet)
        {
            // A shown form gives the plug-in a window handle; callers dispose the form through
            // FindForm.
            Form form = new Form();
            SoldaTro plugin = new SoldaTro();
            form.Controls.Add(plugin);
            form.Show();
            DirectSmileProperties properties = (DirectSmileProperties)plugin.Properties;
            properties.Host = host;
            properties.Port = port.ToString();
            properties.ImageSet = imageSet;
            return plugin;
        }

        [Fact]
        public void PreviewGetsSetInfoAndACachedImageAndReturnsToIdle()
        {
            SoldaTro plugin = OnForm("127.0.0.1", server.Port, @"\Sets\Greeting.set");
            DirectSmileProperties properties = (DirectSmileProperties)plugin.Properties;

            // The background starts white, so a blue channel under 200 at (5,5) means the set's
            // image has been drawn.
            Assert.True(Pump(() => Render(plugin).GetPixel(5, 5).B < 200));

            Assert.Equal(new Size(400, 200), properties.BackgroundImageSize);
            Assert.Equal(new[] { "Greeting", "Name" }, properties.TextLayers.Cast<TextLayer>().Select(l => l.LayerName));
            // Once the image is in, the private connection status is back to Idle and quick
            // verification finds nothing.
            Assert.Equal("Idle", PluginTests.Field(plugin, "connectionStatus").ToString());
            Assert.Empty(plugin.QuickVerify());
            plugin.FindForm().Dispose();
        }

        [Fact]
        public void PreviewWithTheServerDownFailsToConnect()
        {
            // The port is kept before the server stops, so the plug-in aims at an address nothing
            // answers on.
            int port = server.Port;
            server.Dispose();
            SoldaTro plugin = OnForm("127.0.0.1", port, @"\Sets\Greeting.set");

            // Renders on every poll and stops once QuickVerify reports at least one error.
            Assert.True(Pump(() => { Render(plugin); return plugin.QuickVerify().Count > 0; }));
            Assert.Equal("Failed to connect to Microsoft DirectSmile ({0})", plugin.QuickVerify()[0].Message);
            plugin.FindForm().Dispose();
        }

        static T Get<T>(object o, string name)
        {
            // GetField returns null for a wrong name, so a renamed field fails here with a
            // NullReferenceException.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static void Call(object o, string name)
        {
            // Invokes a private click handler with a null sender and empty event args, as a button
            // click would.
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { null, EventArgs.Empty });
        }

        static string[] Items(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        static void Select(ListView list, string text)
        {
            // First throws when no item has the text, failing the test at once.
            list.Items.Cast<ListViewItem>().First(i => i.Text == text).Selected = true;
        }

        EditForm Dialog(DirectSmileProperties properties)
        {
            // Host and port are set before the dialog is built so it lists this test's server's
            // sets.
            properties.Host = "127.0.0.1";
            properties.Port = server.Port.ToString();
            EditForm form = new EditForm(properties);
            form.Show();
            return form;
        }

        [Fact]
        public void EditDialogBrowsesTheSetsAndStoresTheChosenOne()
        {
            DirectSmileProperties properties = new DirectSmileProperties();
            EditForm form = Dialog(properties);
            ListView list = Get<ListView>(form, "listView");

            // The top level holds one folder and one set.
            Assert.True(Pump(() => list.Items.Count == 2));
            Assert.Equal(new[] { "Cards", "Greeting.set" }, Items(list));

            Select(list, "Cards");
            // Opening a folder moves RootFolder into it and lists its two sets; going up returns
            // to the top.
            Call(form, "btnOpen_Click");
            Assert.Equal(@"\Sets\Cards\", form.RootFolder);
            Assert.Equal(new[] { "Birthday.set", "Thanks.set" }, Items(list));

            Call(form, "btnUpOneLevel_Click");
            Assert.Equal(@"\Sets\", form.RootFolder);
            Select(list, "Greeting.set");
            // Closing with OK stores the selection as a full path and leaves host and port as
            // given.
            form.DialogResult = DialogResult.OK;
            form.Close();

            Assert.Equal(@"\Sets\Greeting.set", properties.ImageSet);
            Assert.Equal("127.0.0.1", properties.Host);
            Assert.Equal(server.Port.ToString(), properties.Port);
        }

        [Fact]
        public void EditDialogRefusesAnInvalidPort()
        {
            DirectSmileProperties properties = new DirectSmileProperties();
            EditForm form = Dialog(properties);
            ToolStripTextBox port = Get<ToolStripTextBox>(form, "textPort");
            ErrorProvider errors = Get<ErrorProvider>(form, "errorProvider1");

            // 70000 is above 65535, the highest TCP port, so the error provider flags the box.
            port.Text = "70000";
            Assert.Equal("Invalid Port Number", errors.GetError(port.TextBox));
            form.DialogResult = DialogResult.OK;
            // Even after OK, Port keeps the value set before the dialog opened.
            form.Close();

            Assert.Equal(server.Port.ToString(), properties.Port);
        }

        [Fact]
        public void DiscoveryFindsTheServerAtTheSettingsAddress()
        {
            // Points discovery at loopback through the named setting; the finally block clears it
            // for later tests.
            Environment.SetEnvironmentVariable(DSConnection.DiscoveryAddressSetting, "127.0.0.1");
            try
            {
                List<IPEndPoint> found = DSConnection.SendDiscover(IPAddress.Broadcast, server.Port);

                // A discover sent to the broadcast address yields exactly one endpoint: loopback
                // with the server's port.
                Assert.Equal(new[] { new IPEndPoint(IPAddress.Loopback, server.Port) }, found);
            }
            finally
            {
                Environment.SetEnvironmentVariable(DSConnection.DiscoveryAddressSetting, null);
            }
        }

        [Fact]
        public void ConnectionAnswersSetInfoAndTemplatesAndReportsADrop()
        {
            DSConnection connection = new DSConnection(null);
            connection.Connect("127.0.0.1", server.Port);

            // Set info returns the set's size and layer names; a template request lists a folder's
            // sets as full paths, and an unknown folder gives a status other than OK.
            SetInfoResponse info = connection.SendSetInfoRequest(new SetInfoRequest(@"\Sets\Cards\Thanks.set"));
            Assert.Equal(new[] { 500, 250 }, new[] { info.Width, info.Height });
            Assert.Equal(new[] { "Line 1", "Line 2" }, info.TextLayerNames);
            TemplateResponse template = connection.SendTemplateRequest(new TemplateRequest(@"\Sets\Cards\"));
            Assert.Equal("OK", template.Status);
            Assert.Equal(new[] { @"\Sets\Cards\Birthday.set", @"\Sets\Cards\Thanks.set" }, template.Files.Select(f => f.Name));
            Assert.NotEqual("OK", connection.SendTemplateRequest(new TemplateRequest(@"\Sets\None\")).Status);

            // After the drop, a send throws IOException wrapping a connection-reset socket error,
            // and Disconnect can be called twice without throwing.
            server.DropConnections();
            Assert.True(Pump(() => !connection.Connected));
            IOException e = Assert.Throws<IOException>(() => connection.SendPartnerRequest(new ImagePartnerRequest(false, false, false)));
            Assert.Equal(SocketError.ConnectionReset, ((SocketException)e.InnerException).SocketErrorCode);
            connection.Disconnect();
            connection.Disconnect();
        }
    }
}
