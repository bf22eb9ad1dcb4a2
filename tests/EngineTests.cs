/*
 * Exercises the static imposition engine the way a host does: each test resets every setting
 * through Setup, runs Calculate over a range of items and records, then reads each cell back with
 * GetLayoutNoRecNo and compares whole pages rendered as text by Page. The engine's settings,
 * totals and callback events are static and shared, so test parallelization is turned off for the
 * assembly and WithCallbacks removes its handlers in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MultiUp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>MultiUp.Engine as a host uses it: settings, Calculate, then read back.</summary>
    public class EngineTests
    {
        /// <summary>
        /// Assigns every setting, the defaulted ones included, so values left by an earlier test
        /// don't carry over; only CompressStack defaults to true.
        /// </summary>
        static void Setup(int h, int v, string priorities, DuplexMirroring mirroring = DuplexMirroring.None,
            bool reverseX = false, bool reverseY = false, bool reverseZ = false, bool padding = false, bool compress = true)
        {
            Engine.SetRepetition(h, v);
            Engine.Priorities = priorities;
            Engine.MirroringMode = mirroring;
            Engine.ReverseX = reverseX;
            Engine.ReverseY = reverseY;
            Engine.ReverseZ = reverseZ;
            Engine.AddPadding = padding;
            Engine.CompressStack = compress;
        }

        /// <summary>A page as rows joined by '|': "item/record", "b" for blank, "-" for empty.</summary>
        internal static string Page(int page)
        {
            List<string> rows = new List<string>();
            for (int y = 1; y <= Engine.VerticalRepetition; y++)
            {
                List<string> cells = new List<string>();
                for (int x = 1; x <= Engine.HorizontalRepetition; x++)
                {
                    int l, r;
                    bool b;
                    Engine.GetLayoutNoRecNo(page, x, y, out l, out r, out b);
                    // Blank is tested before the record number, so a blank cell with record 0, as
                    // the read past the last page gives, shows "b".
                    cells.Add(b ? "b" : r == 0 ? "-" : l + "/" + r);
                }
                rows.Add(string.Join(" ", cells));
            }
            return string.Join("|", rows);
        }

        static string[] Pages()
        {
            List<string> res = new List<string>();
            for (int p = 1; p <= Engine.TotalPages; p++)
                res.Add(Page(p));
            return res.ToArray();
        }

        [Fact]
        public void SimplexGridIsFilledRowByRowAndReadBackOneBased()
        {
            // Six cells a page: records 1 to 6 fill page 1 row by row, and 7 and 8 open page 2,
            // leaving four cells empty.
            Setup(3, 2, "XYZ");
            Engine.Calculate(1, 1, 1, 8, 0, false);

            Assert.Equal(new[] { "1/1 1/2 1/3|1/4 1/5 1/6", "1/7 1/8 -|- - -" }, Pages());
            Assert.Equal(2, Engine.TotalPages);
            Assert.Equal(2, Engine.TotalSheets);
            Assert.Equal(8, Engine.TotalPrintedLayouts);
            int l, r;
            bool b;
            // Page 2, column 2, row 1 holds record 8; page 3 lies past the two pages and reads as
            // item 0, record 0, blank.
            Engine.GetLayoutNoRecNo(2, 2, 1, out l, out r, out b);
            Assert.Equal(new object[] { 1, 8, false }, new object[] { l, r, b });
            Engine.GetLayoutNoRecNo(3, 1, 1, out l, out r, out b);
            Assert.Equal(new object[] { 0, 0, true }, new object[] { l, r, b });
        }

        /// <summary>
        /// YXZ fills each column first; ReverseX mirrors columns and ReverseY swaps rows, so with
        /// both, record 1 lands bottom right.
        /// </summary>
        [Theory]
        [InlineData("YXZ", false, false, "1/1 1/3 1/5|1/2 1/4 1/6")]
        [InlineData("XYZ", true, false, "1/3 1/2 1/1|1/6 1/5 1/4")]
        [InlineData("XYZ", false, true, "1/4 1/5 1/6|1/1 1/2 1/3")]
        [InlineData("YXZ", true, true, "1/6 1/4 1/2|1/5 1/3 1/1")]
        public void PriorityOrderAndReverseXYChooseTheWalk(string priorities, bool reverseX, bool reverseY, string page)
        {
            Setup(3, 2, priorities, reverseX: reverseX, reverseY: reverseY);
            Engine.Calculate(1, 1, 1, 6, 0, false);

            Assert.Equal(new[] { page }, Pages());
        }

        /// <summary>
        /// Front and back pages make one sheet; the mirroring flips columns or rows on the back, so
        /// item 2 sits behind item 1, front column 1 pairing with back column 3.
        /// </summary>
        [Theory]
        [InlineData(3, 1, DuplexMirroring.Horizontal, "1/1 1/2 -", "- 2/2 2/1")]
        [InlineData(1, 3, DuplexMirroring.Vertical, "1/1|1/2|-", "-|2/2|2/1")]
        public void DuplexPutsFrontAndBackOnTheSamePhysicalSpot(int h, int v, DuplexMirroring mirroring, string front, string back)
        {
            Setup(h, v, "XYZ", mirroring);
            Engine.Calculate(1, 2, 1, 2, 0, false);

            Assert.Equal(new[] { front, back }, Pages());
            Assert.Equal(1, Engine.TotalSheets);
        }

        [Fact]
        public void DuplexGivesAnOddItemABlankBack()
        {
            // Items 1 and 2 share one slot front and back; item 3 takes the next front slot, and
            // with two mirrored columns the back cell behind it is blank.
            Setup(2, 1, "XYZ", DuplexMirroring.Horizontal);
            Engine.Calculate(1, 3, 1, 1, 0, false);

            Assert.Equal(new[] { "1/1 3/1", "b 2/1" }, Pages());
        }

        static void WithCallbacks(Action run)
        {
            // Skip item 2 of record 2, blank item 1 of record 3, and print item 1 of record 1
            // twice.
            Engine.CallbackLayoutIsSkippedHandler skipped = (l, r) => l == 2 && r == 2;
            Engine.CallbackLayoutIsBlankHandler blank = (l, r) => l == 1 && r == 3;
            Engine.CallbackGetNumberOfLayoutCopiesHandler copies = (l, r) => l == 1 && r == 1 ? 2 : 1;
            Engine.CallbackLayoutIsSkipped += skipped;
            Engine.CallbackLayoutIsBlank += blank;
            Engine.CallbackGetNumberOfLayoutCopies += copies;
            try
            {
                run();
            }
            finally
            {
                Engine.CallbackLayoutIsSkipped -= skipped;
                Engine.CallbackLayoutIsBlank -= blank;
                Engine.CallbackGetNumberOfLayoutCopies -= copies;
            }
        }

        [Fact]
        public void CallbacksSkipBlankAndCopyItems()
        {
            // Walk order is 1/1, its copy, 2/1, 1/2, the blank, then 2/3; the skipped 2/2 takes no
            // cell. Printed layouts are five without the blank: 3, 1 and 1 per record, and record
            // 4, outside the range, gets 0.
            Setup(2, 2, "XYZ");
            WithCallbacks(() => Engine.Calculate(1, 2, 1, 3, 0, false));

            Assert.Equal(new[] { "1/1 1/1|2/1 1/2", "b 2/3|- -" }, Pages());
            Assert.Equal(1, Engine.TotalSkips);
            Assert.Equal(1, Engine.TotalBlanks);
            Assert.Equal(1, Engine.TotalPaddedBlanks);
            Assert.Equal(5, Engine.TotalPrintedLayouts);
            Assert.Equal(new[] { 3, 1, 1, 0 }, new[] { 1, 2, 3, 4 }.Select(Engine.GetNumLayoutsPerRecord));
        }

        [Fact]
        public void PaddingTurnsSkipsIntoBlanksAndIgnoresCopies()
        {
            // Padding keeps two slots per record: the extra copy is dropped and the skipped item
            // becomes a blank in its slot.
            Setup(2, 2, "XYZ", padding: true);
            WithCallbacks(() => Engine.Calculate(1, 2, 1, 3, 0, false));

            Assert.Equal(new[] { "1/1 2/1|1/2 b", "b 2/3|- -" }, Pages());
            Assert.Equal(0, Engine.TotalSkips);
            Assert.Equal(2, Engine.TotalBlanks);
            Assert.Equal(2, Engine.TotalPaddedBlanks);
            Assert.Equal(new[] { 2, 1, 1 }, new[] { 1, 2, 3 }.Select(Engine.GetNumLayoutsPerRecord));
        }

        [Fact]
        public void PaddingStartsARecordOnANewPageWhereTheFirstStarted()
        {
            // Record 2 starts in page 1's last cell; record 3, rather than splitting over the two
            // cells left on page 2, starts at page 3 cell 1 with those cells blank.
            Setup(2, 2, "XYZ", padding: true);
            Engine.Calculate(1, 3, 1, 3, 0, false);

            Assert.Equal(new[] { "1/1 2/1|3/1 1/2", "2/2 3/2|b b", "1/3 2/3|3/3 -" }, Pages());
        }

        [Fact]
        public void CompressStackKeepsEnoughSheetsAndRefillsInOrder()
        {
            // ZXY runs down the sheets first; six layouts over two columns stack three sheets
            // deep, so column 1 takes 1/1, 2/1, 1/2.
            Setup(2, 1, "ZXY");
            Engine.Calculate(1, 2, 1, 3, 0, false);
            Assert.Equal(new[] { "1/1 2/2", "2/1 1/3", "1/2 2/3" }, Pages());

            // Uncompressed, the stack is as deep as all six layouts, so they run down column 1
            // alone and 2/3 ends on sheet 6.
            Setup(2, 1, "ZXY", compress: false);
            Engine.Calculate(1, 2, 1, 3, 0, false);
            Assert.Equal(6, Engine.TotalSheets);
            Assert.Equal("2/3 -", Page(6));
        }

        [Fact]
        public void PaddingWithTheStackFirstKeepsEachItemOnItsOwnSheets()
        {
            // Each padded record fills two consecutive sheets of one column: records 1 and 2 take
            // sheets 1 to 4 of column 1, record 3 sheets 1 and 2 of column 2.
            Setup(2, 1, "ZXY", padding: true);
            Engine.Calculate(1, 2, 1, 3, 0, false);

            Assert.Equal(new[] { "1/1 1/3", "2/1 2/3", "1/2 -", "2/2 -" }, Pages());
        }

        [Fact]
        public void BatchesSplitByRecordsOrBySheets()
        {
            // False counts the batch of 2 in records; each page holds two, so every page ends a
            // batch. True counts sheets, so pages 2 and 4 do, and page 5, past the end, gives
            // false.
            Setup(2, 1, "XYZ");
            Engine.Calculate(1, 1, 1, 7, 2, false);
            Assert.Equal(new[] { "1/1 1/2", "1/3 1/4", "1/5 1/6", "1/7 -" }, Pages());
            Assert.Equal(new[] { true, true, true, true }, new[] { 1, 2, 3, 4 }.Select(Engine.LastPageOfJob));

            Engine.Calculate(1, 1, 1, 7, 2, true);
            Assert.Equal(new[] { "1/1 1/2", "1/3 1/4", "1/5 1/6", "1/7 -" }, Pages());
            Assert.Equal(new[] { false, true, false, true, false }, new[] { 1, 2, 3, 4, 5 }.Select(Engine.LastPageOfJob));
        }

        [Fact]
        public void ReverseZRunsSheetsAndBatchesBackToFront()
        {
            // Records come out last to first, and batches of two records still close on pages 2
            // and 4.
            Setup(1, 1, "XYZ", reverseZ: true);
            Engine.Calculate(1, 1, 1, 4, 2, false);

            Assert.Equal(new[] { "1/4", "1/3", "1/2", "1/1" }, Pages());
            Assert.Equal(new[] { false, true, false, true }, new[] { 1, 2, 3, 4 }.Select(Engine.LastPageOfJob));
        }

        [Fact]
        public void BadPrioritiesAndReadingAnEmptyJobListThrow()
        {
            // Rejected: a repeated letter, letters other than X, Y and Z, and a fourth character.
            Assert.Throws<ArgumentException>(() => Engine.Priorities = "XYX");
            Assert.Throws<ArgumentException>(() => Engine.Priorities = "ABC");
            Assert.Throws<ArgumentException>(() => Engine.Priorities = "aXZY");

            Setup(1, 1, "XYZ");
            // Records 1 to 0 make an empty job; reading any cell then throws instead of reporting
            // a blank.
            Engine.Calculate(1, 1, 1, 0, 0, false);
            int l, r;
            bool b;
            Assert.Throws<InvalidOperationException>(() => Engine.GetLayoutNoRecNo(1, 1, 1, out l, out r, out b));
        }
    }
}
