// Stand-in of the host program: its window. A page (a layout of 600 x 400 points) holds one
// plug-in, drawn through the plug-in's Render; double-click edits it, and a property grid beside
// the page shows its properties. The page repaints when the plug-in asks.
using System;
using System.Drawing;
using System.Windows.Forms;
using PelmeTec.Netherlands.PrintShopMail60.Plugins;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro;

namespace Host
{
    internal class HostWindow : Form
    {
        internal const float PointsToPixels = 96f / 72f;

        readonly SoldaTro plugin;
        readonly PictureBox page = new PictureBox();
        readonly PropertyGrid grid = new PropertyGrid();

        internal HostWindow(SoldaTro plugin)
        {
            this.plugin = plugin;
            Text = "Host: " + plugin.Title;
            ClientSize = new Size(1180, 600);

            page.Dock = DockStyle.Fill;
            page.BackColor = Color.DimGray;
            page.Paint += PagePaint;
            page.DoubleClick += delegate { plugin.Edit(); };
            grid.Dock = DockStyle.Right;
            grid.Width = 360;
            grid.SelectedObject = plugin.Properties;
            Controls.Add(page);
            Controls.Add(grid);

            // The control itself stays out of sight; the page shows what it renders.
            plugin.Location = new Point(-10000, -10000);
            Controls.Add(plugin);

            plugin.Properties.PropertyValueChanged += delegate { Changed(); };
            plugin.Properties.StateChanged += delegate { Changed(); };
            FitFrame();
        }

        /// <summary>Repaints the page; safe from any thread.</summary>
        internal void UpdateView()
        {
            if (!page.IsHandleCreated)
                return;
            if (page.InvokeRequired)
                page.BeginInvoke(new MethodInvoker(page.Invalidate));
            else
                page.Invalidate();
        }

        void Changed()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Changed));
                return;
            }
            FitFrame();
            grid.Refresh();
            page.Invalidate();
        }

        void FitFrame()
        {
            plugin.Size = new Size(Math.Max(1, (int)(plugin.Properties.BoundingBox.Width * PointsToPixels)),
                Math.Max(1, (int)(plugin.Properties.BoundingBox.Height * PointsToPixels)));
        }

        void PagePaint(object sender, PaintEventArgs e)
        {
            const int margin = 20;
            e.Graphics.FillRectangle(Brushes.White, margin, margin, 600 * PointsToPixels, 400 * PointsToPixels);
            using (Bitmap view = new Bitmap(plugin.Width, plugin.Height))
            {
                using (Graphics g = Graphics.FromImage(view))
                {
                    g.Clear(Color.White);
                    IntPtr hdc = g.GetHdc();
                    plugin.Render(RenderType.SaveDialog, hdc);
                    g.ReleaseHdc(hdc);
                }
                float x = margin + plugin.Properties.BoundingBox.Left * PointsToPixels;
                float y = margin + plugin.Properties.BoundingBox.Top * PointsToPixels;
                e.Graphics.DrawImage(view, x, y);
                e.Graphics.DrawRectangle(Pens.LightGray, x, y, view.Width - 1, view.Height - 1);
            }
        }
    }
}
