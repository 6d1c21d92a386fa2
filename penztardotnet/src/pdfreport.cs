/*
 * Holds four public constants: two integer limits and two double spacing values.
 */
using System.Windows.Forms;


namespace penztardotnet
{
    public class pdfreport
    {
        public const int MaxOszlop = 20;
        public const int MAXSZINT = 10;
        public const double C_SPACE = 0.5;
        public const double R_SPACE = 1.5;
    }
}
