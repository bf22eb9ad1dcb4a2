/*
 * A physical sheet with a front page and, if duplex was set when it was created, a back page, plus
 * per-cell free checks and padding across its sides.
 */
using System;

namespace MultiUp.Markup
{
    [Flags]
    internal enum SheetSides {None = 0x0, Frontpage = 0x1, Backpage = 0x2, Both = 0x3 }

    internal class Sheet
    {
        Page frontPage = null;
        Page backPage = null;

        internal Sheet()
        {
            this.frontPage = new Page();
            if (Engine.IsDuplex)
            {
                this.backPage = new Page();
            }
        }

        internal Page FrontPage { get { return this.frontPage; } }
        internal Page BackPage  { get { return this.backPage; } }

        /// <summary>
        /// True when the cell is free on each requested side. The back is checked at the mirrored
        /// position, so with 4 columns and horizontal mirroring, front x 0 matches back x 3. With
        /// mirroring None the back is never checked, so Both on a single-sided sheet tests only the
        /// front.
        /// </summary>
        internal bool IsPointFree(int x, int y, SheetSides sides)
        {
            bool res = true;
            if ((sides & SheetSides.Frontpage) == SheetSides.Frontpage)
            {
                res &= this.FrontPage.Placeholders[x, y].IsFree;
            }
            if ((sides & SheetSides.Backpage) == SheetSides.Backpage)
            {
                if (Engine.MirroringMode == DuplexMirroring.Horizontal)
                {
                    res &= this.BackPage.Placeholders[Engine.HorizontalRepetition - x - 1, y].IsFree;
                }
                else if (Engine.MirroringMode == DuplexMirroring.Vertical)
                {
                    res &= this.BackPage.Placeholders[x, Engine.VerticalRepetition - y - 1].IsFree;
                }
            }
            return res;
        }

        /// <summary>
        /// Pads the back page as well in duplex and returns the total number of cells turned blank.
        /// </summary>
        internal int Pad()
        {
            int paddedCnt = this.FrontPage.Pad();
            if (Engine.IsDuplex)
            {
                paddedCnt += this.BackPage.Pad();
            }
            return paddedCnt;
        }
        


    }
}
