/*
 * One side of a sheet: a grid of placeholder cells sized from Engine's repetitions when the page
 * is created.
 */
namespace MultiUp.Markup
{
    internal class Page
    {
        LayoutPlaceholder[,] placeholders = null;
        internal Page()
        {
            this.placeholders = new LayoutPlaceholder[Engine.HorizontalRepetition, Engine.VerticalRepetition];
        }

        internal LayoutPlaceholder[,] Placeholders { get { return this.placeholders; } }

        /// <summary>
        /// Marks each free cell as blank and returns how many; cells already written keep their
        /// contents.
        /// </summary>
        internal int Pad()
        {
            int cnt = 0;
            for (int py = 0; py < Engine.VerticalRepetition; py++)
            {
                for (int px = 0; px < Engine.HorizontalRepetition; px++)
                {
                    if (placeholders[px, py].IsFree)
                    {
                        placeholders[px, py].IsBlank = true;
                        cnt++;
                    }                        
                }
            }
            return cnt;
        }
        
    }
}
