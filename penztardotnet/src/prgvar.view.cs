using System.Diagnostics;
using System.Windows;

namespace penztardotnet
{
    /// <summary>Opening a finished list, voucher or document with what the system offers.</summary>
    public static partial class prgvar
    {
        /// <summary>Opens the PDF in the system's viewer, or sends it to the printer when nyomtat.</summary>
        public static void PdfView(string path, bool nyomtat) =>
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true, Verb = nyomtat ? "print" : "open" });


        /// <summary>A list's result: output 0 is PDF, otherwise CSV.</summary>
        public static void ListaView(string pdffilename, short output)
        {
            if (output == Printout.PDF) PdfView(pdffilename, false);
            else CsvView(pdffilename);
        }

        public static void CsvView(string path) => Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });

        public static void ImageView(string path) =>
            new tools.imageview(path) { Owner = Application.Current?.MainWindow }.ShowDialog();
    }
}
