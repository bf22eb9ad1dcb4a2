/*
 * One layout number with a per-record blank flag; createJob shares one instance per layout across
 * all records.
 */
using System;

namespace MultiUp.Markup
{
    internal class Layout
    {
        bool isBlank = false;
        int index = -1;
        internal Layout(int index) { this.index = index; }
        internal int Index { get { return this.index; }  set { this.index = value; } }
        internal bool IsBlank { get { return this.isBlank; } set { this.isBlank = value; } }
    }
}
