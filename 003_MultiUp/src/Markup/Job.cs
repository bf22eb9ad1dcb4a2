/*
 * Holds the sheets of one job and a cursor (X, Y and page position Z) that walks grid cells in the
 * order set by Engine.Priorities and the reverse flags. createJob calls MoveNext until the cell is
 * free, then writes through the Current* properties. GetSheet and GetPage create sheets on demand,
 * so the cursor can run past the last sheet. On back pages X or Y is mirrored before indexing, so
 * one logical cell maps to opposite physical cells on the two sides. CompressStack refolds an
 * overlong stack into free cells of earlier sheets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MultiUp.Markup
{
    internal class Job
    {
        private List<Sheet> sheets = new List<Sheet>();
        private int positionX = 0;
        private int positionY = 0;
        /// <summary>
        /// Z counts pages, not sheets: in duplex an even Z is a sheet's front and an odd Z its
        /// back, so Z / PagesPerSheet gives the sheet index.
        /// </summary>
        private int positionZ = 0;

        /// <summary>
        /// The start corner depends on the reverse flags, so Engine settings must be in place
        /// before a Job is created.
        /// </summary>
        internal Job()
        {
            InitializePosition();
        }


        internal int SheetCount { get { return Sheets.Count; } }
        internal int PageCount { get { return this.SheetCount * Engine.PagesPerSheet; } }
        internal List<Sheet> Sheets { get { return this.sheets; } }
        
        internal int PositionX { get { return this.positionX; } set { this.positionX = value; } }
        internal int PositionY { get { return this.positionY; } set { this.positionY = value; } }
        internal int PositionZ { get { return this.positionZ; } set { this.positionZ = value; } }

        /// <summary>
        /// On an odd Z with horizontal mirroring, X is flipped: with 3 columns, logical X 0 becomes
        /// physical 2. MirroredPositionY flips Y the same way for vertical mirroring.
        /// </summary>
        private int MirroredPositionX
        {
            get
            {
                if (Engine.MirroringMode == DuplexMirroring.Horizontal && this.PositionZ % 2 != 0)
                {
                    return Engine.HorizontalRepetition - this.PositionX - 1;
                }
                else
                {
                    return this.PositionX;
                }
            }
        }
        private int MirroredPositionY
        {
            get
            {
                if (Engine.MirroringMode == DuplexMirroring.Vertical && this.PositionZ % 2 != 0)
                {
                    return Engine.VerticalRepetition - this.PositionY - 1;
                }
                else
                {
                    return this.PositionY;
                }
            }
        }

        /// <summary>
        /// Every Current* member works on the cell under the cursor at mirrored coordinates.
        /// Reading can add sheets through GetPage, and any setter marks the cell as used.
        /// </summary>
        internal bool CurrentIsFree { get { return this.GetPage(this.PositionZ).Placeholders[this.MirroredPositionX, this.MirroredPositionY].IsFree; } }

        
        internal bool CurrentIsBlank { 
            get { return this.GetPage(this.PositionZ).Placeholders[this.MirroredPositionX, this.MirroredPositionY].IsBlank; } 
            set { this.GetPage(this.PositionZ).Placeholders[this.MirroredPositionX, this.MirroredPositionY].IsBlank = value; } 
        }
        internal int CurrentLayoutNumber { 
            get { return this.GetPage(this.PositionZ).Placeholders[this.MirroredPositionX, this.MirroredPositionY].LayoutNumber; } 
            set { this.GetPage(this.PositionZ).Placeholders[this.MirroredPositionX, this.MirroredPositionY].LayoutNumber = value; } 
        }
        internal int CurrentRecordNumber { 
            get { return this.GetPage(this.PositionZ).Placeholders[this.MirroredPositionX, this.MirroredPositionY].RecordNumber; } 
            set { this.GetPage(this.PositionZ).Placeholders[this.MirroredPositionX, this.MirroredPositionY].RecordNumber = value; } 
        }

        internal Sheet CurrentSheet {
            get {
                return this.GetSheet(this.PositionZ / Engine.PagesPerSheet);
            }
        }


        /// <summary>
        /// Appends empty sheets until the index exists, so index 5 on a 2-sheet job leaves 6
        /// sheets.
        /// </summary>
        internal Sheet GetSheet(int sheetIndex)
        {
            while (this.SheetCount <= sheetIndex)
            {
                this.sheets.Add(new Sheet());
            }
            return this.Sheets[sheetIndex];
        }
        /// <summary>
        /// In simplex the page index is the sheet index. In duplex, page 5 is the back of sheet 2
        /// and page 4 its front.
        /// </summary>
        internal Page GetPage(int pageIndex)
        {
            if (!Engine.IsDuplex)
            {
                return this.GetSheet(pageIndex).FrontPage;
            }
            else
            {
                Sheet s = this.GetSheet(pageIndex / Engine.PagesPerSheet);
                if (pageIndex % Engine.PagesPerSheet == 0)
                {
                    return s.FrontPage;
                }
                else
                {
                    return s.BackPage;
                }
            }
        }


        /// <summary>
        /// In duplex, a front page only flips to the back of the same cell; a back page returns to
        /// the front and then advances. The first-ranked axis steps; if it wraps, the second steps;
        /// if that wraps, the third; if all wrap, Z moves by one.
        /// </summary>
        internal void MoveNext(bool allowSheetsToBeAdded)
        {
            bool isLastInRow = false;

            if (Engine.IsDuplex)
            {
                if (this.PositionZ % 2 == 0)
                {
                    this.PositionZ += 1;
                    return;
                }
                else
                {
                    this.PositionZ -= 1;
                }
            }

            switch (Engine.Priorities[0])
            {
                case 'X':
                    isLastInRow = this.MovePositionX();
                    break;
                case 'Y':
                    isLastInRow = this.MovePositionY();
                    break;
                case 'Z':
                    isLastInRow = this.MovePositionZ(allowSheetsToBeAdded);
                    break;
            }

            if (isLastInRow)
            {
                bool isLastInColumn = false;

                switch (Engine.Priorities[1])
                {
                    case 'X':
                        isLastInColumn = this.MovePositionX();
                        break;
                    case 'Y':
                        isLastInColumn = this.MovePositionY();
                        break;
                    case 'Z':
                        isLastInColumn = this.MovePositionZ(allowSheetsToBeAdded);
                        break;
                }

                if (isLastInColumn)
                {
                    bool isLastInStack = false;

                    switch (Engine.Priorities[2])
                    {
                        case 'X':
                            isLastInStack = this.MovePositionX();
                            break;
                        case 'Y':
                            isLastInStack = this.MovePositionY();
                            break;
                        case 'Z':
                            isLastInStack = this.MovePositionZ(allowSheetsToBeAdded);
                            break;
                    }

                    if (isLastInStack)
                    {
                        this.PositionZ += 1;
                    }
                }
            }
        }
        /// <summary>
        /// With sheets allowed to be added this never reports a wrap, so any axis ranked after Z
        /// stays fixed and placement runs down a growing stack. Otherwise Z wraps to 0 once it
        /// reaches the sheet count; with 3 duplex sheets, stepping from Z 4 to 6 wraps.
        /// </summary>
        private bool MovePositionZ(bool allowSheetsToBeAdded)
        {
            this.PositionZ += Engine.PagesPerSheet;

            if (allowSheetsToBeAdded == false)
            {
                if ((int)Math.Ceiling((double)this.PositionZ / Engine.PagesPerSheet) >= this.SheetCount)
                {
                    this.PositionZ = 0;
                    return true;
                }
            }


            return false;
        }
        /// <summary>
        /// Returns true on wrap. Example: with 3 rows and ReverseY, Y 0 steps to -1 and wraps to 2.
        /// </summary>
        private bool MovePositionY()
        {
            if (Engine.ReverseY)
            {
                this.PositionY--;
                if (this.PositionY < 0)
                {
                    this.PositionY = Engine.VerticalRepetition - 1;
                    return true;
                }
            }
            else
            {
                this.PositionY++;
                if (this.PositionY >= Engine.VerticalRepetition)
                {
                    this.PositionY = 0;
                    return true;
                }
            }
            return false;
        }
        private bool MovePositionX()
        {
            if (Engine.ReverseX)
            {
                this.PositionX--;
                if (this.PositionX < 0)
                {
                    this.PositionX = Engine.HorizontalRepetition - 1;
                    return true;
                }
            }
            else
            {
                this.PositionX++;
                if (this.PositionX >= Engine.HorizontalRepetition)
                {
                    this.PositionX = 0;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs only on a multi-cell grid with Z ranked first or second. If some grid point is
        /// unused on every sheet, the sheets beyond the used share are removed and their contents
        /// are re-placed into the kept sheets with MoveNext(false), which wraps instead of adding
        /// sheets.
        /// </summary>
        internal void CompressStack()
        {
            if (!Engine.IsMultiUp)
                return;
            if (Engine.Priorities[0] != 'Z' && Engine.Priorities[1] != 'Z')
                return;

            // A point counts as used if either side of any sheet occupies it. The scan stops once
            // all points are used, and then nothing is compressed.
            List<Point> unusedPoints = new List<Point>();
            List<Point> usedPoints = new List<Point>();
            for (int py = 0; py < Engine.VerticalRepetition; py++)
                for (int px = 0; px < Engine.HorizontalRepetition; px++)
                    unusedPoints.Add(new Point(px, py));

            foreach (Sheet sheet in this.Sheets)
            {
                List<Point> justUsedPoints = new List<Point>();
                foreach (Point p in unusedPoints)
                {
                    if (!sheet.IsPointFree(p.X, p.Y, SheetSides.Both))
                        justUsedPoints.Add(p);
                }
                foreach (Point p in justUsedPoints)
                {
                    unusedPoints.Remove(p);
                    usedPoints.Add(p);
                }
                if (unusedPoints.Count == 0)
                    break;
            }

            if (unusedPoints.Count > 0)
            {
                int allPointsCount = Engine.HorizontalRepetition * Engine.VerticalRepetition;
                int usedPointsCount = allPointsCount - unusedPoints.Count;
                // Rounding before Math.Ceiling stops floating-point noise from pushing an exact
                // product up by one. Example: a 2×2 grid with 3 points used and 10 sheets gives
                // 7.5, so sheets 8 and 9 are moved into sheets 0 to 7.
                double usedPercentage = Math.Round((double)usedPointsCount / allPointsCount, 12);

                int firstSheetIndexToBePadded = (int)Math.Ceiling(Math.Round(this.SheetCount * usedPercentage, 2));
                List<Sheet> paddedSheets = new List<Sheet>();
                for (int sheetIndex = firstSheetIndexToBePadded; sheetIndex < this.SheetCount; sheetIndex++)
                    paddedSheets.Add(this.Sheets[sheetIndex]);
                this.Sheets.RemoveRange(firstSheetIndexToBePadded, this.SheetCount - firstSheetIndexToBePadded);
                this.InitializePosition();

                int newLayoutNumber;
                int newRecordNumber;
                bool newIsBlank;

                // Source cells are read in reverse-aware row order, skipping free front cells.
                foreach (Sheet sheet in paddedSheets)
                {
                    for (int py = 0; py < Engine.VerticalRepetition; py++)
                    {
                        int sheetPy = Engine.ReverseY == true ? Engine.VerticalRepetition - 1 - py : py;

                        for (int px = 0; px < Engine.HorizontalRepetition; px++)
                        {
                            int sheetPx = Engine.ReverseX == true ? Engine.HorizontalRepetition - 1 - px : px;

                            if (sheet.FrontPage.Placeholders[sheetPx, sheetPy].IsFree)
                                continue;

                            while (!this.CurrentIsFree)
                                this.MoveNext(false);

                            newLayoutNumber = sheet.FrontPage.Placeholders[sheetPx, sheetPy].LayoutNumber;
                            newRecordNumber = sheet.FrontPage.Placeholders[sheetPx, sheetPy].RecordNumber;
                            newIsBlank = sheet.FrontPage.Placeholders[sheetPx, sheetPy].IsBlank;
                            this.CurrentLayoutNumber = newLayoutNumber;
                            this.CurrentRecordNumber = newRecordNumber;
                            this.CurrentIsBlank = newIsBlank;

                            // MoveNext from the front lands on the back of the same cell, and the
                            // source back cell is read at its mirrored position, so front and back
                            // stay paired. Any mode other than Horizontal is treated as Vertical
                            // here.
                            if (Engine.IsDuplex)
                            {
                                this.MoveNext(false);

                                if (Engine.MirroringMode == DuplexMirroring.Horizontal)
                                {
                                    newLayoutNumber = sheet.BackPage.Placeholders[Engine.HorizontalRepetition - sheetPx - 1, sheetPy].LayoutNumber;
                                    newRecordNumber = sheet.BackPage.Placeholders[Engine.HorizontalRepetition - sheetPx - 1, sheetPy].RecordNumber;
                                    newIsBlank = sheet.BackPage.Placeholders[Engine.HorizontalRepetition - sheetPx - 1, sheetPy].IsBlank;
                                }
                                else
                                {
                                    newLayoutNumber = sheet.BackPage.Placeholders[sheetPx, Engine.VerticalRepetition - sheetPy - 1].LayoutNumber;
                                    newRecordNumber = sheet.BackPage.Placeholders[sheetPx, Engine.VerticalRepetition - sheetPy - 1].RecordNumber;
                                    newIsBlank = sheet.BackPage.Placeholders[sheetPx, Engine.VerticalRepetition - sheetPy - 1].IsBlank;
                                }

                                this.CurrentLayoutNumber = newLayoutNumber;
                                this.CurrentRecordNumber = newRecordNumber;
                                this.CurrentIsBlank = newIsBlank;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places the cursor at the first cell in traversal order on page 0.
        /// </summary>
        private void InitializePosition()
        {
            this.PositionX = Engine.ReverseX == true ? Engine.HorizontalRepetition - 1 : 0;
            this.PositionY = Engine.ReverseY == true ? Engine.VerticalRepetition - 1 : 0;
            this.PositionZ = 0;
        }

        internal void ReverseStack()
        {
            this.Sheets.Reverse();
        }

        /// <summary>
        /// Marks the free cells of the sheet under the cursor as blank, on both sides in duplex;
        /// the count is discarded.
        /// </summary>
        internal void Pad()
        {
            this.CurrentSheet.Pad();
        }        
    }
}
