using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace penztardotnet
{
    /// <summary>
    /// CSV variant of the lists: cells are set by column index (from 1), Write ends a row in the
    /// file filename (written anew), Save closes it. Text cells are quoted, the rest written as
    /// they are; cells are separated by ';'.
    /// </summary>
    public class csvcreate
    {
        public int Listakod;
        readonly SortedDictionary<int, string> cellak = new SortedDictionary<int, string>();
        StreamWriter iro;

        /// <summary>The list's file in the program's list folder, one per list and user, as the PDF lists name theirs.</summary>
        public string filename => prgvar.PdfListDir + "listak_" + Listakod + "_" + prgvar.Aktuseradat.kruserid + ".csv";

        public void Cellamodi(short oszlop, object ertek, csvCellState allapot)
        {
            switch (allapot)
            {
                case csvCellState.texString:
                    cellak[oszlop] = "\"" + Convert.ToString(ertek)?.Replace("\"", "\"\"") + "\"";
                    break;
                case csvCellState.dateString when ertek is DateTime d:
                    cellak[oszlop] = d.ToShortDateString();
                    break;
                case csvCellState.Integer:
                case csvCellState.Longinteger:
                    cellak[oszlop] = Convert.ToInt64(ertek).ToString();
                    break;
                default:
                    cellak[oszlop] = Convert.ToString(ertek);
                    break;
            }
        }

        /// <summary>A date cell or, for any other value, a number cell.</summary>
        public void Cellamodi(short oszlop, object ertek) =>
            Cellamodi(oszlop, ertek, ertek is DateTime ? csvCellState.dateString : csvCellState.numerString);

        /// <summary>Appends a text cell after the last one, kihagy columns further on.</summary>
        public void Celladdstr(int kihagy, object ertek) =>
            Cellamodi((short)((cellak.Count == 0 ? 0 : cellak.Keys.Max()) + 1 + kihagy), ertek, csvCellState.texString);

        public void Write() => Write(false);

        /// <summary>Writes the row (flushed to disk when kiurit); false when the file cannot be written.</summary>
        public bool Write(bool kiurit)
        {
            try
            {
                iro = iro ?? new StreamWriter(filename, false, Encoding.UTF8);
                int utolso = cellak.Count == 0 ? 0 : cellak.Keys.Max();
                iro.WriteLine(string.Join(";", Enumerable.Range(1, utolso).Select(i => cellak.TryGetValue(i, out var c) ? c : "")));
                if (kiurit) iro.Flush();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            finally
            {
                cellak.Clear();
            }
        }

        public void Save()
        {
            (iro ?? new StreamWriter(filename, false, Encoding.UTF8)).Dispose();
            iro = null;
        }
    }
}
