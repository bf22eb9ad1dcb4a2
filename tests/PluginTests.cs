/*
 * Tests the plug-in's offline behaviour, covering its XML settings, property-grid rows for text
 * layers, frame snapping and aspect ratio, localised strings and the on-disk image cache. Each
 * test builds its own SoldaTro or DirectSmileProperties and drives it through public members. Two
 * helpers use reflection to read or set private plug-in fields. The language code is shared static
 * state, so it is reset to English around every test. This keeps a German or unknown language set
 * by one test from leaking into the next.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Xml;
using PelmeTec.Netherlands;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.ComponentModel;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Globalization;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.IO;
using PelmeTec.Netherlands.PrintShopMail60.Properties;
using Xunit;

namespace Tests
{
    /// <summary>The plug-in's offline jobs, through SoldaTro and DirectSmileProperties as the host joins them.</summary>
    public class PluginTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so this runs before each one and starts it in
        /// English.
        /// </summary>
        public PluginTests()
        {
            GLOBALS.LanguageCode = "en-US";
        }

        /// <summary>
        /// Runs after each test and restores English, because several tests switch
        /// GLOBALS.LanguageCode.
        /// </summary>
        public void Dispose()
        {
            GLOBALS.LanguageCode = "en-US";
        }

        /// <summary>
        /// Reads a private instance field declared on the object's own runtime type; an unknown
        /// name makes GetField return null and the call throw.
        /// </summary>
        internal static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        internal static void SetField(object o, string name, object value)
        {
            FieldInfo f = o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            // A string value is parsed as a member name of the field's type, so SetField(plugin,
            // "connectionStatus", "ImageRequestFailed") stores that enum value.
            f.SetValue(o, value is string ? Enum.Parse(f.FieldType, (string)value) : value);
        }

        [Fact]
        public void XmlGivesBackTheSettingsAndRefusesAnotherRoot()
        {
            // Holds two layers, one of whose values is wrapped in quotes, so the round trip checks
            // element order and literal layer text.
            const string xml = "<SoldaTro><Host>h1</Host><Port>5001</Port><ImageSet>\\Sets\\Greeting.set</ImageSet>"
                + "<SnapFrameToLayout>TopLeft</SnapFrameToLayout><Layer Name=\"A\">\"x\"</Layer><Layer Name=\"B\">y</Layer></SoldaTro>";
            SoldaTro plugin = new SoldaTro();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            plugin.Xml = doc;

            // The output must match the input character for character.
            Assert.Equal(xml, plugin.Xml.OuterXml);
            GLOBALS.LanguageCode = "de-DE";
            doc.LoadXml("<Other/>");
            // Once German is active, a root other than SoldaTro is rejected with a localised
            // XmlException message.
            XmlException e = Assert.Throws<XmlException>(() => plugin.Xml = doc);
            Assert.Equal("Ungültige XML-", e.Message);
        }

        [Fact]
        public void TextLayersAreTheFirstPropertyRowsAndEditTheirExpression()
        {
            SoldaTro plugin = new SoldaTro();
            DirectSmileProperties properties = (DirectSmileProperties)plugin.Properties;
            TextLayerCollection layers = new TextLayerCollection();
            layers.Add(new TextLayer("Greeting", "Hello"));
            layers.Add(new TextLayer("Name", "World"));
            properties.TextLayers = layers;
            // Starts from a failed state so the last assert can show that editing a layer row
            // resets the status to Idle.
            SetField(plugin, "connectionStatus", "ImageRequestFailed");

            PropertyDescriptorCollection rows = TypeDescriptor.GetProperties(properties);
            // The passed layer has an empty name, and only its expression "Hi" ends up in the
            // collection's text, which joins expressions with \#.
            rows[0].SetValue(properties, new TextLayer("", "Hi"));

            Assert.Equal(new[] { "TextLayer0", "TextLayer1" }, new[] { rows[0].Name, rows[1].Name });
            Assert.Equal("Text for [Greeting]", rows[0].DisplayName);
            Assert.Equal(@"Hi\#World", properties.TextLayers.ToString());
            Assert.Equal("Idle", Field(plugin, "connectionStatus").ToString());
        }

        /// <summary>
        /// Builds properties whose layout is 600 by 400 through the RequestLayoutProperties
        /// callback. The starting frame is (5, 5, 200, 150), and it is set before IsPartOfDocument.
        /// </summary>
        static DirectSmileProperties OnLayout(double width, double height, Size background)
        {
            DirectSmileProperties properties = new DirectSmileProperties();
            properties.RequestLayoutProperties += p => new LayoutProperties(width, height);
            properties.BackgroundImageSize = background;
            properties.BoundingBox = new PelmeTec.Netherlands.Drawing.Bounds(5, 5, 200, 150);
            properties.IsPartOfDocument = true;
            return properties;
        }

        /// <summary>
        /// Flattens the frame to left, top, width, height so whole frames compare in one assert.
        /// </summary>
        static float[] Frame(DirectSmileProperties p)
        {
            return new[] { p.BoundingBox.Left, p.BoundingBox.Top, p.BoundingBox.Width, p.BoundingBox.Height };
        }

        [Fact]
        public void SnapNoKeepsTheAspectRatioFromTheSideThatChanged()
        {
            DirectSmileProperties properties = OnLayout(600, 400, new Size(200, 100));
            Assert.Equal(DirectSmileProperties.SnapToLayout.No, properties.SnapFrameToLayout);
            // The starting 200 by 150 frame comes back unchanged even though the image is 2:1.
            Assert.Equal(new float[] { 5, 5, 200, 150 }, Frame(properties));

            // Both sides change here, and the width wins: 300 / 2 gives a height of 150, and the
            // position stays at 10, 20.
            properties.BoundingBox = new PelmeTec.Netherlands.Drawing.Bounds(10, 20, 300, 400);
            Assert.Equal(new float[] { 10, 20, 300, 150 }, Frame(properties));

            // Changing only Height on the existing bounds is also corrected, this time from the
            // height: 200 * 2 gives a width of 400.
            properties.BoundingBox.Height = 200;
            Assert.Equal(new float[] { 10, 20, 400, 200 }, Frame(properties));
        }

        [Fact]
        public void SnapToACornerFitsTheLayoutAndLocksThePosition()
        {
            DirectSmileProperties properties = OnLayout(600, 400, new Size(200, 100));
            properties.Rotation = 30;

            properties.SnapFrameToLayout = DirectSmileProperties.SnapToLayout.TopLeft;
            // The 2:1 image is fitted into the 600 by 400 layout. A height of 400 would need a
            // width of 800, so the width is 600 and the height 300.
            Assert.Equal(new float[] { 0, 0, 600, 300 }, Frame(properties));
            Assert.True(properties.LockPosition);
            Assert.Equal(0, properties.Rotation);

            properties.SnapFrameToLayout = DirectSmileProperties.SnapToLayout.BottomRight;
            // Bottom alignment moves the top to 400 - 300 = 100, and the full-width frame keeps
            // left at 0.
            Assert.Equal(new float[] { 0, 100, 600, 300 }, Frame(properties));

            properties.LockPosition = false;
            // Unlocking the position drops the snap back to No.
            Assert.Equal(DirectSmileProperties.SnapToLayout.No, properties.SnapFrameToLayout);
        }

        [Fact]
        public void LocalisedStringsFallBackToEnglishThenToTheKey()
        {
            GlobalizedEnumConverter converter = new GlobalizedEnumConverter(typeof(DirectSmileProperties.SnapToLayout));
            Assert.Equal("Cancel", GlobalizationTool.GetLocalizedString("Cancel"));
            // An unknown key comes back as the key itself.
            Assert.Equal("NoSuchKey", GlobalizationTool.GetLocalizedString("NoSuchKey"));

            GLOBALS.LanguageCode = "de-DE";
            Assert.Equal("Abbrechen", GlobalizationTool.GetLocalizedString("Cancel"));
            Assert.Equal("Direkt-Lächeln", GlobalizationTool.GetLocalizedString("DirectSmile"));
            Assert.Equal("Oben links", converter.ConvertToString(DirectSmileProperties.SnapToLayout.TopLeft));
            // The converter turns localised enum names into text and back.
            Assert.Equal(DirectSmileProperties.SnapToLayout.TopLeft, converter.ConvertFromString("Oben links"));

            GLOBALS.LanguageCode = "xx-XX";
            // An unknown language falls back to the English strings.
            Assert.Equal("Cancel", GlobalizationTool.GetLocalizedString("Cancel"));
        }

        /// <summary>A JPEG whose JFIF header gives the density in the unit (1 = per inch, 2 = per cm).</summary>
        internal static byte[] Jpeg(byte units, int density)
        {
            using (Bitmap bitmap = new Bitmap(8, 8))
            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Jpeg);
                byte[] jpeg = ms.ToArray();
                // Checks that the file starts with SOI and an APP0 marker, so the JFIF fields sit
                // at fixed offsets: units at byte 13, X density at 14–15 and Y density at 16–17.
                Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 }, new[] { jpeg[0], jpeg[1], jpeg[2], jpeg[3] });
                jpeg[13] = units;
                // Both densities are written big-endian, so 300 becomes 0x01 0x2C; values above
                // 65535 are truncated.
                jpeg[14] = jpeg[16] = (byte)(density >> 8);
                jpeg[15] = jpeg[17] = (byte)density;
                return jpeg;
            }
        }

        [Fact]
        public void ImageCacheKeysFilesResolutionOffsetExpiryAndRemoval()
        {
            string key = CachedImage.CreateKey(@"h_\Sets\A.set", "text", QualityType.Preview);
            // Backslashes become underscores, a 36-character hex-and-hyphen part follows, then
            // "-lo" for Preview.
            Assert.Matches(@"^h__Sets_A\.set-[0-9a-f-]{36}-lo$", key);
            // The same inputs give the same key, so the middle part depends only on the text.
            Assert.Equal(key, CachedImage.CreateKey(@"h_\Sets\A.set", "text", QualityType.Preview));
            // With no text the middle part is left out, and Print gives "-hi".
            Assert.Equal("h__Sets_A.set-hi", CachedImage.CreateKey(@"h_\Sets\A.set", null, QualityType.Print));

            CachedImage cache = new CachedImage();
            // CacheImageData is static, so the cache object made earlier still sees the image and
            // the offset 3, 4.
            CachedImage.CacheImageData(Jpeg(1, 300), key, 3, 4);
            float x, y;
            Assert.True(cache.GetImageResolution(key, out x, out y));
            Assert.Equal(new[] { 300f, 300f }, new[] { x, y });
            Assert.Equal(new Point(3, 4), cache.GetOffset(key));

            CachedImage.CacheImageData(Jpeg(2, 118), key, 0, 0);
            Assert.True(new CachedImage().GetImageResolution(key, out x, out y));
            // Unit 2 means dots per centimetre, so 118 * 2.54 gives 299.72 dpi, compared to two
            // decimals.
            Assert.Equal(299.72f, x, 2);

            CachedImage.RemoveImageData(key);
            Assert.False(cache.ImageExists(key));
            // Once the data is removed, the offset falls back to 0, 0.
            Assert.Equal(new Point(0, 0), cache.GetOffset(key));

            CachedImage.CacheImageData(Jpeg(1, 72), key, 0, 0);
            string file = cache.GetImageFileName(key);
            Assert.NotNull(file);
            // Backdating the file by 61 minutes makes it count as expired, so the next lookup
            // returns null and deletes the file.
            File.SetLastWriteTime(file, DateTime.Now.AddMinutes(-61));
            Assert.Null(cache.GetImageFileName(key));
            Assert.False(File.Exists(file));
        }
    }
}
