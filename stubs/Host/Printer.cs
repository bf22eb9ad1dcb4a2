// Stand-in of the host program: verifies the plug-in, then prints the imposition into PNG pages.
// Each cell of a page is one layout of 600 x 400 points at the screen's resolution; the plug-in sits
// on layout (item) 1, and the host draws every image it registers or prints, with its transform,
// into the cell of the record being printed.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using MultiUp;
using PelmeTec.Netherlands.PrintShopMail60.Plugins;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.Events;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro;

namespace Host
{
    internal static class Printer
    {
        /// <summary>Verifies the plug-in; false (after printing the notifications) when there is an error.</summary>
        internal static bool Verify(PsmPlugin plugin, TextWriter output)
        {
            List<Notification> notifications = plugin.QuickVerify();
            notifications.AddRange(plugin.Verify());
            notifications.AddRange(plugin.FinalVerify());
            foreach (Notification n in notifications)
                output.WriteLine("{0}: {1}", n.Severity, n.Message.TrimEnd());
            return !notifications.Exists(n => n.Severity == Severity.Error);
        }

        /// <summary>Prints every page of the last imposition into folder as page-&lt;n&gt;.png; 0 when all pages print.</summary>
        internal static int Print(SoldaTro plugin, string folder, TextWriter output)
        {
            int horizontal = Engine.HorizontalRepetition, vertical = Engine.VerticalRepetition;
            Directory.CreateDirectory(folder);
            float dpi;
            using (Graphics screen = plugin.CreateGraphics())
                dpi = screen.DpiX;
            Size cell = new Size((int)(600 * dpi / 72), (int)(400 * dpi / 72));
            plugin.Size = new Size((int)(plugin.Properties.BoundingBox.Width * dpi / 72), (int)(plugin.Properties.BoundingBox.Height * dpi / 72));

            Graphics page = null;
            Matrix place = new Matrix();
            EventHandler<PrintImageEventArgs> printed = (s, e) => Draw(page, place, e.FileName, e.Transform);
            EventHandler<RegisterImageEventArgs> registered = (s, e) => Draw(page, place, e.FileName, e.Transform);
            int job = 1;
            GetJobIndexHandler jobIndex = p => job;
            plugin.PrintImage += printed;
            plugin.RegisterImage += registered;
            plugin.GetJobIndex += jobIndex;
            plugin.PrintInitialize();
            try
            {
                for (int p = 1; p <= Module1.GetTotalPages(); p++)
                {
                    using (Bitmap bitmap = new Bitmap(cell.Width * horizontal, cell.Height * vertical))
                    using (page = Graphics.FromImage(bitmap))
                    {
                        page.Clear(Color.White);
                        for (int y = 1; y <= vertical; y++)
                        {
                            for (int x = 1; x <= horizontal; x++)
                            {
                                Rectangle bounds = new Rectangle((x - 1) * cell.Width, (y - 1) * cell.Height, cell.Width, cell.Height);
                                page.DrawRectangle(Pens.LightGray, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                                int item, record;
                                bool blank;
                                Engine.GetLayoutNoRecNo(p, x, y, out item, out record, out blank);
                                if (blank || record == 0 || item != 1)
                                {
                                    if (!blank && record != 0)
                                        page.DrawString("item " + item + ", record " + record, SystemFonts.DefaultFont, Brushes.Gray, bounds.X + 4, bounds.Y + 4);
                                    continue;
                                }
                                place = new Matrix();
                                place.Translate(bounds.X + plugin.Properties.BoundingBox.Left * dpi / 72, bounds.Y + plugin.Properties.BoundingBox.Top * dpi / 72);
                                plugin.RecordNumber = record;
                                Session.Records.Current = record;
                                plugin.PrintPrepare();
                                using (Bitmap scratch = new Bitmap(Math.Max(1, plugin.Width), Math.Max(1, plugin.Height)))
                                using (Graphics g = Graphics.FromImage(scratch))
                                {
                                    IntPtr hdc = g.GetHdc();
                                    try
                                    {
                                        plugin.Render(RenderType.Print, hdc);
                                    }
                                    finally
                                    {
                                        g.ReleaseHdc(hdc);
                                    }
                                }
                            }
                        }
                        string file = Path.Combine(folder, "page-" + p + ".png");
                        bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Png);
                        output.WriteLine("wrote {0}", file);
                    }
                    if (Module1.IsLastPageOfJob(p))
                        job++;
                }
                return 0;
            }
            catch (Exception e)
            {
                output.WriteLine("Error: {0}", e.Message.TrimEnd());
                return 1;
            }
            finally
            {
                plugin.PrintFinalize();
                plugin.PrintImage -= printed;
                plugin.RegisterImage -= registered;
                plugin.GetJobIndex -= jobIndex;
            }
        }

        /// <summary>Draws an image file at its physical size (its own resolution) with the transform, in the current cell.</summary>
        static void Draw(Graphics page, Matrix place, string fileName, Matrix transform)
        {
            using (Image image = Image.FromStream(new MemoryStream(File.ReadAllBytes(fileName))))
            {
                Matrix m = transform.Clone();
                m.Multiply(place, MatrixOrder.Append);
                GraphicsState state = page.Save();
                page.Transform = m;
                page.DrawImage(image, new RectangleF(0, 0, image.Width * page.DpiX / image.HorizontalResolution, image.Height * page.DpiY / image.VerticalResolution));
                page.Restore(state);
            }
        }
    }
}
