/*
 * Computes a multi-up imposition: for a range of records and layout numbers, it decides which
 * layout of which record goes into each grid cell of each page, and stores the result as a list of
 * Markup.Job objects. Callers first set the static grid, duplex, reverse and priority settings and
 * subscribe any callbacks. They then call Calculate, which runs createJob once per record chunk
 * and can afterwards split the jobs by sheet count. The query members read that stored result, so
 * they reflect only the latest Calculate. All state is static, and the Markup classes read these
 * same settings live.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MultiUp
{
    public static class Engine
    {
        /// <summary>
        /// The handler gets the records processed so far and the total number of records; createJob
        /// ignores its return value.
        /// </summary>
        public delegate bool FireProgressHandler(int current, int max);
        public delegate bool CallbackLayoutIsSkippedHandler(int layoutNo, int recNo);
        public delegate bool CallbackLayoutIsBlankHandler(int layoutNo, int recNo);
        public delegate int CallbackGetNumberOfLayoutCopiesHandler(int layoutNo, int recNo);

        /// <summary>
        /// Calculate sets these so that progress counts across the whole record range, not within
        /// the current chunk.
        /// </summary>
        static int progressMax = 0;
        static int progressFirst = 1;
        private static FireProgressHandler fireProgress = null;
        public static event FireProgressHandler FireProgress
        {
            add { fireProgress += value; }
            remove { fireProgress -= value;  }
        }


        static CallbackLayoutIsSkippedHandler callbackLayoutIsSkipped = null;
        public static event CallbackLayoutIsSkippedHandler CallbackLayoutIsSkipped
        {
            add { callbackLayoutIsSkipped += value; }
            remove { callbackLayoutIsSkipped -= value; }
        }
        /// <summary>
        /// Returns false when no handler is subscribed; with several handlers, the delegate returns
        /// the last handler's result.
        /// </summary>
        internal static bool LayoutIsSkipped(int layoutNo, int recNo)
        {
            if (callbackLayoutIsSkipped != null)
                return callbackLayoutIsSkipped.Invoke(layoutNo, recNo);
            return false;
        }



        static CallbackLayoutIsBlankHandler callbackLayoutIsBlank = null;
        public static event CallbackLayoutIsBlankHandler CallbackLayoutIsBlank
        {
            add { callbackLayoutIsBlank += value; }
            remove { callbackLayoutIsBlank -= value; }
        }
        internal static bool LayoutIsBlank(int layoutNo, int recNo)
        {
            if (callbackLayoutIsBlank != null)
                return callbackLayoutIsBlank.Invoke(layoutNo, recNo);
            return false;
        }

        static CallbackGetNumberOfLayoutCopiesHandler callbackGetNumberOfLayoutCopies = null;
        public static event CallbackGetNumberOfLayoutCopiesHandler CallbackGetNumberOfLayoutCopies
        {
            add { callbackGetNumberOfLayoutCopies += value; }
            remove { callbackGetNumberOfLayoutCopies -= value; }
        }
        /// <summary>
        /// Defaults to one copy. createJob asks only when AddPadding is off, and a result of zero
        /// or less places no copy of that layout.
        /// </summary>
        internal static int GetNumberOfLayoutCopies(int layoutNo, int recNo)
        {
            if (callbackGetNumberOfLayoutCopies != null)
                return callbackGetNumberOfLayoutCopies.Invoke(layoutNo, recNo);
            return 1;
        }

        /// <summary>
        /// Holds the result of the latest Calculate in output order.
        /// </summary>
        static List<Markup.Job> jobs = new List<Markup.Job>();

        internal static bool IsDuplex { get { return Engine.mirroringMode != DuplexMirroring.None; } }
        internal static int LayoutPositionsPerPage { get { return Engine.HorizontalRepetition * Engine.VerticalRepetition; } }
        internal static int LayoutPositionsPerSheet { get { return Engine.PagesPerSheet * LayoutPositionsPerPage; } }
        internal static int PagesPerSheet { get { return Engine.IsDuplex == true ? 2 : 1; } }
        internal static bool IsMultiUp { get { return Engine.HorizontalRepetition > 1 || Engine.VerticalRepetition > 1; } }


        static DuplexMirroring mirroringMode = DuplexMirroring.None;
        static Boolean reverseX = false;
        static Boolean reverseY = false;
        static Boolean reverseZ = false;
        static int horizontalRepetition = 1;
        static int verticalRepetition = 1;
        static Boolean addPadding = false;
        static Boolean compressStack = true;

        public static DuplexMirroring MirroringMode { get { return Engine.mirroringMode; } set { Engine.mirroringMode = value; } }
        public static Boolean ReverseX { get { return Engine.reverseX; } set { Engine.reverseX = value; } }
        public static Boolean ReverseY { get { return Engine.reverseY; } set { Engine.reverseY = value; } }
        public static Boolean ReverseZ { get { return Engine.reverseZ; } set { Engine.reverseZ = value; } }
        public static int HorizontalRepetition { get { return Engine.horizontalRepetition; } set { Engine.horizontalRepetition = value; } }
        public static int VerticalRepetition { get { return Engine.verticalRepetition; } set { Engine.verticalRepetition = value; } }
        public static Boolean AddPadding { get { return Engine.addPadding; } set { Engine.addPadding = value; } }
        public static Boolean CompressStack { get { return Engine.compressStack; } set { Engine.compressStack = value; } }


        /// <summary>
        /// There is no default, so this must be set before Calculate, because Job.MoveNext reads it
        /// whenever the cursor cell is already taken.
        /// </summary>
        static string priorities;
        public static string Priorities 
        { 
            get { return priorities; } 
            set 
            {
                // Exactly three letters from X–Z, none repeated later in the string. A null value
                // throws from Regex.
                if (!Regex.IsMatch(value, @"^(?:([X-Z])(?!.*\1)){3}$"))
                {
                    throw new ArgumentException("Priorities must be a permutation of 'XYZ'");
                }

                priorities = value; 
            }
        }
        
        /// <summary>
        /// Page arrays are sized from these values when they are created, and later lookups index
        /// them with the current values. So the grid must stay unchanged between Calculate and the
        /// queries.
        /// </summary>
        public static void SetRepetition(int hor, int ver)
        {
            Engine.HorizontalRepetition = hor;
            Engine.VerticalRepetition = ver;
        }


        /// <summary>
        /// Summed over the current jobs, so jobs from splitting and sheets added for padding are
        /// included; in duplex PageCount is twice the sheet count.
        /// </summary>
        public static int TotalPages { get { int res = 0; foreach (Markup.Job job in jobs) res += job.PageCount; return res; } }
        public static int TotalSheets { get { int res = 0; foreach (Markup.Job job in jobs) res += job.SheetCount; return res; } }

        /// <summary>
        /// Each Calculate resets these. createJob increments the blank and skip totals directly,
        /// while the other two come from its out values.
        /// </summary>
        static int totalPrintedLayouts = 0;
        static int totalBlanks = 0;
        static int totalSkips = 0;
        static int totalPaddedBlanks = 0;

        public static int TotalPrintedLayouts { get { return Engine.totalPrintedLayouts; } }
        public static int TotalBlanks { get { return Engine.totalBlanks; } set { Engine.totalBlanks = value; } }
        public static int TotalSkips { get { return Engine.totalSkips; } set { Engine.totalSkips = value; } }
        public static int TotalPaddedBlanks { get { return Engine.totalPaddedBlanks; } }

        static Dictionary<int, int> numLayoutsPerRecord;
        /// <summary>
        /// Returns the number of non-blank copies placed for a record, or 0 if the record has none.
        /// The dictionary is created by Calculate, so Calculate must run first.
        /// </summary>
        public static int GetNumLayoutsPerRecord(int recordNumber)
        {
            int res;
            if (!numLayoutsPerRecord.TryGetValue(recordNumber, out res))
                return 0;
            return res;
        }

        /// <summary>
        /// True only when pageNumber (1-based, across all jobs) is the last page of some job.
        /// Example with jobs of 4 and 6 pages: 4 and 10 give true; 5 gives false because the
        /// running sum jumps to 10. A number past the total also gives false.
        /// </summary>
        public static bool LastPageOfJob(int pageNumber)
        {
            int pageSum = 0;
            foreach (Markup.Job job in jobs)
            {
                pageSum += job.PageCount;
                if (pageSum >= pageNumber)
                    break;
            }
            return pageSum == pageNumber;
        }

        /// <summary>
        /// Rebuilds every job from scratch. Records in the inclusive range are cut into chunks,
        /// each chunk becomes a job, and when splitting by sheets the jobs are then cut again at
        /// sheet boundaries.
        /// </summary>
        public static void Calculate(int firstLayout, int lastLayout, int firstRecord, int lastRecord, int splitCount, bool splitBySheets)
        {
            // A negative span makes the Dictionary capacity throw; an empty span produces no jobs.
            int maxRecords = lastRecord - firstRecord + 1;

            progressMax = maxRecords;
            progressFirst = firstRecord;

            // There is one Layout per layout number, shared by every record; createJob rewrites
            // its IsBlank flag for each record.
            List<Markup.Layout> layouts = new List<Markup.Layout>();
            for (int i = firstLayout; i <= lastLayout; i++)
            {
                layouts.Add(new Markup.Layout(i));
            }

            numLayoutsPerRecord = new Dictionary<int, int>(maxRecords);

            Engine.totalPaddedBlanks = 0;
            Engine.totalPrintedLayouts = 0;
            Engine.totalBlanks = 0;
            Engine.totalSkips = 0;

            jobs.Clear();

            
            // Example: records 1..10 with splitCount 4 and splitBySheets off give jobs for records
            // 1-4, 5-8 and 9-10. Otherwise a single job holds every record.
            int maxRecordsPerJob = (splitBySheets == true || splitCount <= 0) ? maxRecords : splitCount;

            for (int currentRecord = firstRecord; currentRecord <= lastRecord; currentRecord += maxRecordsPerJob)
            {
                int layoutCount = 0;
                int paddedBlanksCount = 0;
                int lastRecordOfJob = currentRecord + maxRecordsPerJob - 1;
                if (lastRecordOfJob > lastRecord)
                    lastRecordOfJob = lastRecord;

                Markup.Job job = createJob(layouts, currentRecord, lastRecordOfJob, out layoutCount, out paddedBlanksCount);
                Engine.totalPrintedLayouts += layoutCount;
                Engine.totalPaddedBlanks += paddedBlanksCount;

                // Reversing each job's sheets and inserting the job at the front reverses the
                // whole output stack, job order included.
                if (Engine.ReverseZ)
                {
                    job.ReverseStack();
                    jobs.Insert(0, job);
                }
                else
                {
                    jobs.Add(job);
                }

            }

            // Sheets are counted across all jobs, so cuts fall at every splitCount-th sheet of the
            // whole output. Example: splitCount 3 and one 7-sheet job give jobs of 3, 3 and 1
            // sheets.
            int sheetCntTotal = 0;
            if (splitBySheets == true && splitCount > 0)
            {
                int maxSheetsPerJob = splitCount;


                for (int i = 0; i < jobs.Count; i++)
                {
                    Markup.Job job = jobs[i];
                    for (int j = 0; j < job.Sheets.Count; j++)
                    {
                        sheetCntTotal++;
                        if (sheetCntTotal % maxSheetsPerJob == 0)
                        {
                            // No cut is made on a job's last sheet, since the job already ends
                            // there. After a cut the loop breaks, and the next outer pass visits
                            // the new job with the remaining sheets.
                            if (j != job.SheetCount - 1)
                            {
                                Markup.Job newJob = new Markup.Job();
                                jobs.Insert(i + 1, newJob);

                                List<Markup.Sheet> movedSheets = job.Sheets.GetRange(j + 1, job.SheetCount - (j + 1));
                                newJob.Sheets.AddRange(movedSheets);
                                job.Sheets.RemoveRange(j + 1, job.SheetCount - (j + 1));
                                break;
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Takes a 1-based page number across all jobs and 1-based x and y. Past the total page
        /// count, the outputs stay at layout 0, record 0, blank true.
        /// </summary>
        public static void GetLayoutNoRecNo(int pageNumber, int x, int y, out int layoutNo, out int recordNo, out bool blank)
        {
            if (jobs.Count == 0)
                throw new InvalidOperationException("Job list is empty");

            layoutNo = 0;
            recordNo = 0;
            blank = true;


            // Example: with jobs of 4 and 6 pages, pageNumber 7 stops at the second job with i =
            // 3, which is its page index 2.
            int jobIndex = 0;
            int i = pageNumber;

            while (jobIndex < jobs.Count && jobs[jobIndex].PageCount < i)
            {
                i -= jobs[jobIndex].PageCount;
                jobIndex++;
            }

            if (jobIndex < jobs.Count)
            {
                Markup.Page page = jobs[jobIndex].GetPage(i - 1);
                // The grid is indexed directly, without the mirroring used during placement, so x
                // and y are physical cell positions.
                layoutNo = page.Placeholders[x - 1, y - 1].LayoutNumber;
                recordNo = page.Placeholders[x - 1, y - 1].RecordNumber;
                blank = page.Placeholders[x - 1, y - 1].IsBlank;
            }
        }


        /// <summary>
        /// For each record, builds the ordered list of layout copies, then writes each copy into
        /// the next free cell, advancing the job's cursor with MoveNext. layoutCount returns the
        /// number of non-blank copies and paddedBlanksCount the number of blank ones.
        /// </summary>
        private static Markup.Job createJob(List<Markup.Layout> layouts, int firstRecord, int lastRecord, out int layoutCount, out int paddedBlanksCount)
        {
            string priorities = Engine.Priorities;
            Markup.Job res = new Markup.Job();

            layoutCount = 0;
            paddedBlanksCount = 0;
            int paddingStartX = -1;
            int paddingStartY = -1;
            int paddingStartZ = -1;
            
            int positionsPerPage = Engine.LayoutPositionsPerPage;

            DateTime now = DateTime.Now;
            List<Markup.Layout> outputLayouts = new List<Markup.Layout>();


            for (int recNo = firstRecord; recNo <= lastRecord; recNo++)
            {
                // Progress fires at most about every 100 ms.
                if ((DateTime.Now - now).TotalMilliseconds > 100 && Engine.fireProgress != null)
                {
                    Engine.fireProgress(recNo - progressFirst + 1, progressMax);
                    now = DateTime.Now;
                }


                outputLayouts.Clear();
                                
                List<List<Markup.Layout>> layPerRecord = new List<List<Markup.Layout>>();

                for (int layIndx = 0; layIndx < layouts.Count; layIndx++)
                {
                    Markup.Layout l = layouts[layIndx];
                    // The flag is recomputed because Layout objects are shared; placement copies
                    // it into a placeholder before the next record overwrites it.
                    l.IsBlank = Engine.LayoutIsBlank(l.Index, recNo);
                    // The skip callback is consulted only for layouts that are not blank. With
                    // padding, a skipped layout keeps its slot as a blank; otherwise it is dropped
                    // and counted as a skip.
                    if (!l.IsBlank && Engine.LayoutIsSkipped(l.Index, recNo))
                    {
                        if (Engine.AddPadding)
                        {
                            l.IsBlank = true;
                        }
                        else
                        {
                            Engine.totalSkips++;
                            continue;
                        }
                    }

                    if (l.IsBlank)
                        Engine.totalBlanks++;

                    List<Markup.Layout> layCopiesPerRec = new List<Markup.Layout>();
                    layPerRecord.Add(layCopiesPerRec);

                    // With padding, each layout gets exactly one slot.
                    int copyCount = 1;
                    if (!Engine.AddPadding)
                        copyCount = Engine.GetNumberOfLayoutCopies(l.Index, recNo);


                    for (int i = 0; i < copyCount; i++)
                    {
                        layCopiesPerRec.Add(l);

                        if (l.IsBlank)
                            paddedBlanksCount++;
                        else
                        {
                            layoutCount++;
                            Engine.numLayoutsPerRecord[recNo] = Engine.GetNumLayoutsPerRecord(recNo) + 1;
                        }
                    }
                }

                // Duplex pairs neighbouring layouts as front and back (0 with 1, 2 with 3), adding
                // an empty partner when the count is odd. The shorter copy list of a pair is
                // padded with new blank Layouts that take the other side's layout number. Example:
                // 3 front copies against 1 back copy give the back 2 blank entries.
                if (Engine.IsDuplex)
                {
                    if (layPerRecord.Count % 2 != 0)
                    {
                        layPerRecord.Add(new List<Markup.Layout>());
                    }

                    for (int cpyIndex = 0; cpyIndex < layPerRecord.Count; cpyIndex += 2)
                    {
                        List<Markup.Layout> l1 = layPerRecord[cpyIndex];
                        List<Markup.Layout> l2 = layPerRecord[cpyIndex + 1];

                        while (l1.Count < l2.Count)
                        {
                            Markup.Layout padL = new Markup.Layout(l2[0].Index);
                            padL.IsBlank = true;
                            l1.Add(padL);
                        }

                        while (l2.Count < l1.Count)
                        {
                            Markup.Layout padL = new Markup.Layout(l1[0].Index);
                            padL.IsBlank = true;
                            l2.Add(padL);
                        }
                    }
                }


                // In duplex the order alternates front and back, so fronts A1 A2 and backs B1 B2
                // give A1 B1 A2 B2. MoveNext from a front page goes to the back of the same cell,
                // which keeps each pair on opposite sides. The index then skips past the back
                // list.
                for (int layPerRecInd = 0; layPerRecInd < layPerRecord.Count; layPerRecInd++)
                {
                    List<Markup.Layout> copiesPerRec = layPerRecord[layPerRecInd];
                    for (int cpyInd = 0; cpyInd < copiesPerRec.Count; cpyInd++)
                    {
                        Markup.Layout l = copiesPerRec[cpyInd];                       
                        outputLayouts.Add(l);
                        if (Engine.IsDuplex)
                            outputLayouts.Add(layPerRecord[layPerRecInd + 1][cpyInd]);
                    }
                    if (Engine.IsDuplex)
                        layPerRecInd++;
                }
                layPerRecord = null;

                // The first record that places anything fixes a start cell. If a later record
                // begins at a different Z, blank cells with layout and record 0 are filled until
                // the cursor is back at the start X and Y, so that record starts in the same cell.
                // That Z is then remembered.
                if (Engine.AddPadding && outputLayouts.Count > 0)
                {
                    while (!res.CurrentIsFree)
                        res.MoveNext(true);

                    if (paddingStartZ == -1)
                    {
                        paddingStartX = res.PositionX;
                        paddingStartY = res.PositionY;
                        paddingStartZ = res.PositionZ;
                    }
                    else if (paddingStartZ != res.PositionZ)
                    {
                        while (paddingStartX != res.PositionX || paddingStartY != res.PositionY)
                        {
                            res.CurrentLayoutNumber = 0;
                            res.CurrentRecordNumber = 0;
                            res.CurrentIsBlank = true;

                            while (!res.CurrentIsFree)
                                res.MoveNext(true);
                        }
                        paddingStartZ = res.PositionZ;
                    }
                }

                foreach (Markup.Layout l in outputLayouts)
                {
                    while (!res.CurrentIsFree)
                        res.MoveNext(true);

                    res.CurrentLayoutNumber = l.Index;
                    res.CurrentRecordNumber = recNo;
                    res.CurrentIsBlank = l.IsBlank;
                }
            }

            
            // With padding and Z not ranked last, empty sheets are appended until the sheet count
            // reaches a multiple set by the grid and the layout count; with zero sheets the loop
            // stops at once. Example: 5 layouts in duplex give layoutsPerPage 3.
            if (Engine.AddPadding && priorities[2] != 'Z')
            {
                int layoutsPerPage = (int)Math.Ceiling((double)layouts.Count / Engine.PagesPerSheet);
                

                while (true)
                {
                    bool rowReady = false;
                    bool columnReady = false;
                    // With Z first, the loop stops at a multiple of positionsPerPage ×
                    // layoutsPerPage. Example: a 2×2 grid with 3 layouts per page stops at 12
                    // sheets, so 7 sheets become 12.
                    if (priorities[0] == 'Z')
                    {
                        rowReady = res.SheetCount % positionsPerPage == 0;
                        int sht = res.SheetCount / positionsPerPage;
                        columnReady = sht % layoutsPerPage != 0;
                    }
                    else if (priorities[0] == 'X')
                    {
                        rowReady = res.SheetCount % Engine.HorizontalRepetition == 0;
                        int pg = (int)Math.Ceiling((double)layoutsPerPage / Engine.HorizontalRepetition);
                        columnReady = (res.SheetCount / Engine.HorizontalRepetition) % pg != 0;
                    }
                    else if (priorities[0] == 'Y')
                    {
                        rowReady = res.SheetCount % Engine.VerticalRepetition == 0;
                        int pg = (int)Math.Ceiling((double)layoutsPerPage / Engine.VerticalRepetition);
                        columnReady = (res.SheetCount / Engine.VerticalRepetition) % pg != 0;
                    }


                    if (rowReady && !columnReady)
                        break;
                    
                    Markup.Sheet s = new Markup.Sheet();
                    res.Sheets.Add(s);
                }
            }

            // CompressStack itself acts only on a multi-cell grid with Z ranked first or second.
            if (Engine.CompressStack)
            {
                if (Engine.AddPadding == false || priorities[2] != 'Z')
                    res.CompressStack();
            }
            
            return res;
        }
    }

}
