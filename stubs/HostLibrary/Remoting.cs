// Stand-in of the host program's managed libraries: the print-workflow objects (monitoring and
// remoting), the plug-in manager and the host's property grid. The bridge only holds these objects
// for its native callers; the plug-in manager counts the plug-ins it finds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace PsmLibrary.Monitoring
{
    public class EventLogManager
    {
    }
}

namespace PsmLibrary.Runtime.Remoting
{
    public class PswCompany
    {
    }

    public class PswPrinter
    {
    }

    public class PswPublicationType
    {
    }

    public class PswPublisher
    {
    }

    public class PswTemplate
    {
    }
}

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins
{
    /// <summary>A plug-in type found in an assembly of the plug-in folder.</summary>
    public class PluginLibrary
    {
        public PluginLibrary(Type pluginType)
        {
            PluginType = pluginType;
        }

        public Type PluginType { get; private set; }
    }

    /// <summary>Finds the plug-ins: the public IPsmPlugin classes of the assemblies in Folder.</summary>
    public class PluginManager
    {
        static readonly List<PluginLibrary> libraries = new List<PluginLibrary>();

        /// <summary>The plug-in folder; the folder of this library unless the host sets another.</summary>
        public static string Folder = Path.GetDirectoryName(typeof(PluginManager).Assembly.Location);

        public static int Count { get { return libraries.Count; } }

        public static IList<PluginLibrary> Libraries { get { return libraries.AsReadOnly(); } }

        public static void Reload()
        {
            libraries.Clear();
            foreach (string file in Directory.GetFiles(Folder, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetExportedTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type type in types)
                    if (type.IsClass && !type.IsAbstract && typeof(IPsmPlugin).IsAssignableFrom(type))
                        libraries.Add(new PluginLibrary(type));
            }
        }
    }
}

namespace PelmeTec.Netherlands.Windows.Forms
{
    /// <summary>The host's property grid; Tab moves between its rows.</summary>
    public class PropertyGridEx : PropertyGrid
    {
        static readonly List<WeakReference> grids = new List<WeakReference>();

        public PropertyGridEx()
        {
            lock (grids)
                grids.Add(new WeakReference(this));
        }

        /// <summary>Refreshes every property grid of the host.</summary>
        public static void RefreshPropertyGrid()
        {
            List<PropertyGridEx> live = new List<PropertyGridEx>();
            lock (grids)
            {
                grids.RemoveAll(w => !w.IsAlive);
                foreach (WeakReference w in grids)
                {
                    PropertyGridEx grid = w.Target as PropertyGridEx;
                    if (grid != null && !grid.IsDisposed)
                        live.Add(grid);
                }
            }
            foreach (PropertyGridEx grid in live)
                grid.Refresh();
        }

        /// <summary>Selects the next (or, with Shift, the previous) property row; false at either end.</summary>
        public bool ProcessTab(bool shiftDown)
        {
            List<GridItem> rows = new List<GridItem>();
            GridItem root = SelectedGridItem;
            while (root != null && root.Parent != null)
                root = root.Parent;
            if (root == null)
                return false;
            Collect(root, rows);
            int index = rows.IndexOf(SelectedGridItem) + (shiftDown ? -1 : 1);
            if (index < 0 || index >= rows.Count)
                return false;
            SelectedGridItem = rows[index];
            return true;
        }

        static void Collect(GridItem item, List<GridItem> rows)
        {
            foreach (GridItem child in item.GridItems)
            {
                if (child.GridItemType == GridItemType.Property)
                    rows.Add(child);
                if (child.Expanded || child.GridItemType != GridItemType.Property)
                    Collect(child, rows);
            }
        }
    }
}
