// Stand-in of the host program: the print run's imposition. The settings go to MultiUp through the
// bridge, and the host's native callback handler, behind the bridge's EventDispatcher_LibraryMultiUp,
// answers the engine's questions (skipped, blank, copies) from the command line.
using System;
using System.Collections.Generic;
using System.IO;
using MultiUp;

namespace Host
{
    internal static unsafe class Imposition
    {
        static HashSet<KeyValuePair<int, int>> skips = new HashSet<KeyValuePair<int, int>>();
        static HashSet<KeyValuePair<int, int>> blanks = new HashSet<KeyValuePair<int, int>>();
        static Dictionary<KeyValuePair<int, int>, int> copies = new Dictionary<KeyValuePair<int, int>, int>();

        static byte Progress(ILibraryMultiUpCallbackHandler* handler, int current, int max)
        {
            Console.Error.Write("\rrecord {0} of {1}", current, max);
            return 1;
        }

        static byte Skipped(ILibraryMultiUpCallbackHandler* handler, int layoutNo, int recNo)
        {
            return skips.Contains(new KeyValuePair<int, int>(layoutNo, recNo)) ? (byte)1 : (byte)0;
        }

        static byte Blank(ILibraryMultiUpCallbackHandler* handler, int layoutNo, int recNo)
        {
            return blanks.Contains(new KeyValuePair<int, int>(layoutNo, recNo)) ? (byte)1 : (byte)0;
        }

        static int Copies(ILibraryMultiUpCallbackHandler* handler, int layoutNo, int recNo)
        {
            int n;
            return copies.TryGetValue(new KeyValuePair<int, int>(layoutNo, recNo), out n) ? n : 1;
        }

        /// <summary>Calculates the imposition of the options and prints it; 0 when it succeeds.</summary>
        internal static int Run(Options o, TextWriter output)
        {
            int firstRecord, lastRecord, firstItem, lastItem;
            o.Range("records", Session.Records.Count > 0 ? "1-" + Session.Records.Count : "1-1", out firstRecord, out lastRecord);
            o.Range("items", "1-1", out firstItem, out lastItem);
            string[] grid = o.Get("grid", "1x1").Split('x');
            int h = int.Parse(grid[0]), v = int.Parse(grid[1]);
            string reverse = o.Get("reverse", "").ToUpperInvariant();
            string[] split = o.Get("split", "0/records").Split('/');

            Module1.SetRepetition(h, v);
            Module1.SetMirroringMode((int)Enum.Parse(typeof(DuplexMirroring), o.Get("duplex", "None"), true));
            fixed (char* priorities = o.Get("priorities", "XYZ"))
                Module1.SetPriorities(priorities);
            Module1.SetReverseX(reverse.Contains("X"));
            Module1.SetReverseY(reverse.Contains("Y"));
            Module1.SetReverseZ(reverse.Contains("Z"));
            Module1.SetAddPadding(o.Has("padding"));
            Module1.SetCompressStack(!o.Has("no-compress"));

            skips = o.Pairs("skip");
            blanks = o.Pairs("blank");
            copies = new Dictionary<KeyValuePair<int, int>, int>();
            foreach (string c in o.Get("copies", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = c.Split(':');
                copies[new KeyValuePair<int, int>(int.Parse(p[0]), int.Parse(p[1]))] = int.Parse(p[2]);
            }
            ILibraryMultiUpCallbackHandler* handler = (ILibraryMultiUpCallbackHandler*)Module1.@new((uint)sizeof(ILibraryMultiUpCallbackHandler));
            handler->OnFireProgress = (delegate*<ILibraryMultiUpCallbackHandler*, int, int, byte>)&Progress;
            handler->OnLayoutIsSkipped = (delegate*<ILibraryMultiUpCallbackHandler*, int, int, byte>)&Skipped;
            handler->OnLayoutIsBlank = (delegate*<ILibraryMultiUpCallbackHandler*, int, int, byte>)&Blank;
            handler->OnGetNumberOfLayoutCopies = (delegate*<ILibraryMultiUpCallbackHandler*, int, int, int>)&Copies;
            gcroot_EventDispatcher_LibraryMultiUp* dispatcher = Module1.DispatcherRootInit((gcroot_EventDispatcher_LibraryMultiUp*)Module1.@new(8u));
            Module1.DispatcherRootSet(dispatcher, new EventDispatcher_LibraryMultiUp(handler));
            Module1.DispatcherRootGet(dispatcher).Subscribe();
            try
            {
                Engine.Calculate(firstItem, lastItem, firstRecord, lastRecord, int.Parse(split[0]), split.Length > 1 && split[1] == "sheets");
            }
            finally
            {
                Module1.DispatcherRootGet(dispatcher).Unsubscribe();
                Module1.DispatcherRootFree(dispatcher);
                Module1.delete(dispatcher);
                Module1.delete(handler);
            }

            for (int page = 1; page <= Module1.GetTotalPages(); page++)
            {
                output.WriteLine("page {0}{1}", page, Module1.IsLastPageOfJob(page) ? " (last of batch)" : "");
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
                Module1.GetTotalPages(), Module1.GetTotalSheets(), Module1.GetTotalPrintedLayouts(), Module1.GetTotalBlanks(), Module1.GetTotalSkips(), Module1.GetTotalPaddedBlanks());
            return 0;
        }
    }
}
