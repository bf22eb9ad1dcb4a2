/*
 * Grid cell content: layout number, record number and blank flag, plus whether anything was
 * written.
 */
namespace MultiUp.Markup
{
    internal struct LayoutPlaceholder
    {
        bool initialized;

        int layoutNumber;
        int recordNumber;
        bool isBlank;

        internal int LayoutNumber { get { return layoutNumber; } set { layoutNumber = value; initialized = true; } }
        internal int RecordNumber { get { return recordNumber; } set { recordNumber = value; initialized = true; } }
        internal bool IsBlank { get { return isBlank; } set { isBlank = value; initialized = true; } }
        /// <summary>
        /// A cell stays free until any setter runs, even one that writes a default value.
        /// </summary>
        internal bool IsFree { get { return !initialized; } }
    }
}
