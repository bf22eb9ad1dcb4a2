// Stand-in of the host program (the start): it does the host's part and no more.
// --print runs an imposition through MultiUp and prints it; without it the host's window opens.
// See README for the options.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PelmeTec.Netherlands;

namespace Host
{
    internal static class Program
    {
        [STAThread]
        internal static int Main(string[] args)
        {
            Options o;
            try
            {
                o = Options.Parse(args);
            }
            catch (FormatException e)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }
            try
            {
                Session.Start(Records.Load(o.Get("data", null)), o.Get("lang", GLOBALS.LanguageCode));
                Session.Records.Current = 1;
                if (o.Has("print"))
                    return Print(o, Console.Out);
                Application.EnableVisualStyles();
                HostWindow window = new HostWindow(Session.CreatePlugin(o.Get("plugin", null)));
                Session.ViewUpdateRequested += window.UpdateView;
                Application.Run(window);
                return 0;
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        /// <summary>The print run: the imposition, then (with a folder) verification and the PNG pages.</summary>
        internal static int Print(Options o, System.IO.TextWriter output)
        {
            int result = Imposition.Run(o, output);
            string folder = o.Get("print", null);
            if (result != 0 || folder == null)
                return result;
            PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.SoldaTro plugin = Session.CreatePlugin(o.Get("plugin", null));
            if (!Printer.Verify(plugin, output))
                return 1;
            return Printer.Print(plugin, folder, output);
        }
    }

    /// <summary>The command line: options with one value, flags without.</summary>
    internal class Options
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        readonly HashSet<string> flags = new HashSet<string>();

        internal static Options Parse(string[] args)
        {
            Options o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                if (!args[i].StartsWith("--"))
                    throw new FormatException("unexpected argument: " + args[i]);
                string name = args[i].Substring(2);
                if (i + 1 < args.Length && !args[i + 1].StartsWith("--"))
                    o.values[name] = args[++i];
                else
                    o.flags.Add(name);
            }
            return o;
        }

        internal bool Has(string name) { return flags.Contains(name) || values.ContainsKey(name); }

        internal string Get(string name, string fallback)
        {
            string v;
            return values.TryGetValue(name, out v) ? v : fallback;
        }

        /// <summary>"a-b" or "a" as an inclusive range.</summary>
        internal void Range(string name, string fallback, out int first, out int last)
        {
            string[] p = Get(name, fallback).Split('-');
            first = int.Parse(p[0]);
            last = int.Parse(p[p.Length - 1]);
        }

        /// <summary>"item:record[,item:record…]" as a set of pairs.</summary>
        internal HashSet<KeyValuePair<int, int>> Pairs(string name)
        {
            HashSet<KeyValuePair<int, int>> res = new HashSet<KeyValuePair<int, int>>();
            foreach (string pair in Get(name, "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = pair.Split(':');
                res.Add(new KeyValuePair<int, int>(int.Parse(p[0]), int.Parse(p[1])));
            }
            return res;
        }
    }
}
