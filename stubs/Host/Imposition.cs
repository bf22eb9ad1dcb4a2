// Stand-in of the host program: the print run's imposition, set up and read back through MultiUp.
using System;
using System.Collections.Generic;
using System.IO;
using MultiUp;

namespace Host
{
    internal static class Imposition
    {
        internal static int Run(Options o, TextWriter output)
        {
            int firstRecord, lastRecord, firstItem, lastItem, h, v;
            o.Range("records", "1-1", out firstRecord, out lastRecord);
            o.Range("items", "1-1", out firstItem, out lastItem);
            string[] grid = o.Get("grid", "1x1").Split('x');
            h = int.Parse(grid[0]);
            v = int.Parse(grid[1]);
            string reverse = o.Get("reverse", "").ToUpperInvariant();
            string[] split = o.Get("split", "0/records").Split('/');

            Engine.SetRepetition(h, v);
            Engine.MirroringMode = (DuplexMirroring)Enum.Parse(typeof(DuplexMirroring), o.Get("duplex", "None"), true);
            Engine.Priorities = o.Get("priorities", "XYZ");
            Engine.ReverseX = reverse.Contains("X");
            Engine.ReverseY = reverse.Contains("Y");
            Engine.ReverseZ = reverse.Contains("Z");
            Engine.AddPadding = o.Has("padding");
            Engine.CompressStack = !o.Has("no-compress");

            HashSet<KeyValuePair<int, int>> skips = o.Pairs("skip");
            HashSet<KeyValuePair<int, int>> blanks = o.Pairs("blank");
            Dictionary<KeyValuePair<int, int>, int> copies = new Dictionary<KeyValuePair<int, int>, int>();
            foreach (string c in o.Get("copies", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = c.Split(':');
                copies[new KeyValuePair<int, int>(int.Parse(p[0]), int.Parse(p[1]))] = int.Parse(p[2]);
            }
            Engine.CallbackLayoutIsSkippedHandler skipped = (l, r) => skips.Contains(new KeyValuePair<int, int>(l, r));
            Engine.CallbackLayoutIsBlankHandler blank = (l, r) => blanks.Contains(new KeyValuePair<int, int>(l, r));
            Engine.CallbackGetNumberOfLayoutCopiesHandler count = (l, r) =>
            {
                int n;
                return copies.TryGetValue(new KeyValuePair<int, int>(l, r), out n) ? n : 1;
            };
            Engine.CallbackLayoutIsSkipped += skipped;
            Engine.CallbackLayoutIsBlank += blank;
            Engine.CallbackGetNumberOfLayoutCopies += count;
            try
            {
                Engine.Calculate(firstItem, lastItem, firstRecord, lastRecord, int.Parse(split[0]), split.Length > 1 && split[1] == "sheets");
            }
            finally
            {
                Engine.CallbackLayoutIsSkipped -= skipped;
                Engine.CallbackLayoutIsBlank -= blank;
                Engine.CallbackGetNumberOfLayoutCopies -= count;
            }

            for (int page = 1; page <= Engine.TotalPages; page++)
            {
                output.WriteLine("page {0}{1}", page, Engine.LastPageOfJob(page) ? " (last of batch)" : "");
                for (int y = 1; y <= v; y++)
                {
                    string row = "";
                    for (int x = 1; x <= h; x++)
                    {
                        int layoutNo, recordNo;
                        bool isBlank;
                        Engine.GetLayoutNoRecNo(page, x, y, out layoutNo, out recordNo, out isBlank);
                        row += String.Format(" {0,7}", isBlank ? "blank" : recordNo == 0 ? "-" : layoutNo + "/" + recordNo);
                    }
                    output.WriteLine(row);
                }
            }
            output.WriteLine("pages {0}, sheets {1}, printed items {2}, blanks {3}, skips {4}, padded blanks {5}",
                Engine.TotalPages, Engine.TotalSheets, Engine.TotalPrintedLayouts, Engine.TotalBlanks, Engine.TotalSkips, Engine.TotalPaddedBlanks);
            return 0;
        }
    }
}
