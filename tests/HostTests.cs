/*
 * Runs the host's entry points end to end: each test gets a fresh image server on loopback, a
 * temporary folder with a two-record CSV and a plug-in settings file aimed at that server, and a
 * Session started over those records. Tests drive the plug-in objects directly, reach private
 * handlers by reflection, or go through Program.Print with command-line arguments and inspect its
 * text and image output. xUnit builds a new instance per test, so the constructor and Dispose
 * bracket each one.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using PelmeTec.Netherlands.PrintShopMail60.Plugins;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net;
using Xunit;

namespace Tests
{
    /// <summary>The host's jobs, run as the host runs them: through the bridge, against the image server on 127.0.0.1.</summary>
    public class HostTests : IDisposable
    {
        /// <summary>
        /// Port 0 is passed; the port in use is read back from server.Port for the settings file.
        /// </summary>
        readonly ImageServer.Server server = new ImageServer.Server(0, NetworkTests.Sets);
        readonly string folder = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid());

        public HostTests()
        {
            server.Start();
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "records.csv"), "Name,City\nAda,London\nGrace,Arlington\n");
            // Greeting's expression is a quoted literal and Name's is the Name column, so only the
            // second layer differs between records.
            File.WriteAllText(Path.Combine(folder, "plugin.xml"), "<SoldaTro><Host>127.0.0.1</Host><Port>" + server.Port
                + "</Port><ImageSet>\\Sets\\Greeting.set</ImageSet><SnapFrameToLayout>No</SnapFrameToLayout>"
                + "<Layer Name=\"Greeting\">\"Hi\"</Layer><Layer Name=\"Name\">Name</Layer></SoldaTro>");
            Session.Start(Records.Load(Path.Combine(folder, "records.csv")), "en-US");
        }

        public void Dispose()
        {
            // Deleting recursively also removes the written pages; it throws if a file there is
            // still open, which is why Pixel disposes its bitmap.
            server.Dispose();
            Directory.Delete(folder, true);
        }

        SoldaTro Plugin()
        {
            return Session.CreatePlugin(Path.Combine(folder, "plugin.xml"));
        }

        string Run(params string[] args)
        {
            StringWriter output = new StringWriter();
            // Output goes to a StringWriter so tests can search it as text.
            Program.Print(Options.Parse(args), output);
            return output.ToString();
        }

        [Fact]
        public void ExpressionsAreEvaluatedAndTheViewUpdatedByTheHostThroughTheBridge()
        {
            SoldaTro plugin = Plugin();
            int updates = 0;
            Action update = () => updates++;
            Session.ViewUpdateRequested += update;
            try
            {
                // With record 2 current, the text layers hold the literal and that record's Name
                // value, joined by a backslash-hash separator, while the Name layer's session
                // variable keeps the expression text.
                Session.Records.Current = 2;
                Assert.Equal(@"Hi\#Grace", ((DirectSmileProperties)plugin.Properties).TextLayers.ToString());
                Assert.Equal("Name", Session.Records.Variables["SoldaTro1.TextLayer1"]);
                // The converter checks names against the data: City is a column and parses, Town
                // is not and throws FormatException.
                System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Expression));
                Assert.Equal("City", ((Expression)converter.ConvertFromString("City")).ExpressionText);
                Assert.Throws<FormatException>(() => converter.ConvertFromString("Town"));
                ((DirectSmileProperties)plugin.Properties).ImageSet = @"\Sets\Cards\Thanks.set";
            }
            finally
            {
                Session.ViewUpdateRequested -= update;
            }
            // Checked after unsubscribing: exactly one view update is requested across the whole
            // block.
            Assert.Equal(1, updates);
        }

        [Fact]
        public void EngineCallbacksThroughTheBridgeShapeTheImposition()
        {
            // The same job as the engine's callback test, passed as item:record and
            // item:record:count options, must give the same pages and totals through the bridge.
            string output = Run("--print", "--records", "1-3", "--items", "1-2", "--grid", "2x2", "--skip", "2:2", "--blank", "1:3", "--copies", "1:1:2");

            // Cells are right-aligned to eight characters; carriage returns are stripped so
            // matches work with either line ending.
            Assert.Contains("page 1\n     1/1     1/1\n     2/1     1/2\n", output.Replace("\r", ""));
            Assert.Contains("page 2 (last of batch)\n   blank     2/3\n       -       -\n", output.Replace("\r", ""));
            Assert.Contains("pages 2, sheets 2, printed items 5, blanks 1, skips 1, padded blanks 1", output);
        }

        static string Message(string xml)
        {
            // Feeds an XML packet to the private response handler as a server reply would arrive,
            // then reads the private static message list; Single fails unless it holds exactly one
            // message.
            SoldaTro plugin = new SoldaTro();
            WelmeTro.DSXML packet = new WelmeTro.DSXML();
            packet.xml = xml;
            typeof(SoldaTro).GetMethod("verifyConnection_ResponseReceived", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(plugin, new object[] { null, new PartnerResponse(packet) });
            return ((System.Collections.Generic.List<string>)typeof(SoldaTro).GetField("verifyResponses", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Single().TrimEnd();
        }

        [Fact]
        public void VerifyReportsMissingCreditsAndTheServersErrors()
        {
            SoldaTro plugin = Plugin();
            StringWriter output = new StringWriter();
            // With no credits on the server, Verify fails and writes one error line; one credit
            // lets it pass silently.
            Assert.False(Printer.Verify(plugin, output));
            Assert.Equal("Error: Microsoft DirectSmile (1) dongle has insufficient Smilies to complete the operation.", output.ToString().Trim());

            server.AddCredits(1);
            output = new StringWriter();
            Assert.True(Printer.Verify(plugin, output));
            Assert.Equal("", output.ToString());

            // Three missing-character entries with one repeated yield the two distinct characters
            // in first-seen order; error ID 101 maps to fixed text whatever its Message attribute
            // holds.
            Assert.Equal("Microsoft DirectSmile (\"\u00e9\u00df\") was unable to create all Text Layer Images as requested.\r\nPlease check which Characters are available and/or check the Character Set (Playmode).",
                Message("<PartnerResponse><Error ID=\"-1\" Message=\"Missing Char Set:Greeting Font:Arial[\u00e9] Set:Greeting Font:Arial[\u00df] Set:Greeting Font:Arial[\u00e9] \"/></PartnerResponse>"));
            Assert.Equal("Microsoft DirectSmile ({0}) dongle did not respond correctly!",
                Message("<PartnerResponse><Error ID=\"101\" Message=\"Dongle\"/></PartnerResponse>"));
        }

        static Color Pixel(string file, int x, int y)
        {
            // Disposing the bitmap releases its file so Dispose can delete the folder.
            using (Bitmap page = new Bitmap(file))
                return page.GetPixel(x, y);
        }

        [Fact]
        public void PrintWritesTheImposedPagesAndRemovesItsCachedImages()
        {
            server.AddCredits(10);
            string cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DirectSmile", "ImageCache");
            // Counts cache files matching *-hi.jpg beforehand; printing must leave that count
            // unchanged.
            int cached = Directory.Exists(cache) ? Directory.GetFiles(cache, "*-hi.jpg").Length : 0;

            // Two records on a 2x1 grid fit one page, so no page-2.png; the pixels at x 790 and
            // 1590 on one row must match one colour within tolerance.
            string output = Run("--print", folder, "--data", Path.Combine(folder, "records.csv"), "--grid", "2x1", "--plugin", Path.Combine(folder, "plugin.xml"));

            string page = Path.Combine(folder, "page-1.png");
            Assert.Contains("wrote " + page, output);
            Assert.False(File.Exists(Path.Combine(folder, "page-2.png")));
            Assert.Equal(Color.FromArgb(255, 236, 179), Pixel(page, 790, 380), new ColorDistance());
            Assert.Equal(Color.FromArgb(255, 236, 179), Pixel(page, 1590, 380), new ColorDistance());
            Assert.Equal(cached, Directory.GetFiles(cache, "*-hi.jpg").Length);
        }

        [Fact]
        public void ADroppedConnectionFailsThePage()
        {
            server.AddCredits(10);
            SoldaTro plugin = Plugin();
            // The server stops only after PrintPrepare, so the drop hits the print connection that
            // is already open.
            plugin.Size = new Size(400, 200);
            plugin.RecordNumber = 1;
            plugin.PrintInitialize();
            try
            {
                plugin.PrintPrepare();
                server.Dispose();
                object connection = PluginTests.Field(plugin, "printConnection");
                // Waits until the private print connection notices the drop, so Render meets a
                // closed connection instead of racing it.
                Assert.True(NetworkTests.Pump(() => !((DSConnection)connection).Connected));

                Exception e = Assert.ThrowsAny<Exception>(() => plugin.Render(RenderType.Print, IntPtr.Zero));
                Assert.Equal("Failed to connect to Microsoft DirectSmile ({0})", e.Message);
            }
            finally
            {
                // PrintFinalize runs even if an assertion fails, pairing the PrintInitialize
                // above.
                plugin.PrintFinalize();
            }
        }

        class ColorDistance : System.Collections.Generic.IEqualityComparer<Color>
        {
            public bool Equals(Color a, Color b)
            {
                // Sums red, green and blue differences and ignores alpha: 255,236,179 against
                // 250,230,170 gives 20 and matches.
                return Math.Abs(a.R - b.R) + Math.Abs(a.G - b.G) + Math.Abs(a.B - b.B) < 24;
            }

            public int GetHashCode(Color c)
            {
                // A constant hash sends every comparison to Equals, since a tolerance can't give
                // near colours equal hashes.
                return 0;
            }
        }
    }
}
