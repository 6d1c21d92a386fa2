namespace penztardotnet
{
    public enum kontirstate { koNorm, koNothing, koBizIns, koBizKontIns, koBizModi, koKontIns, koKontModi }

    public enum csvCellState { texString, texDouble, numerString, dateString, Integer, Longinteger }

    // Values of Listaparams.output, the list type combo's index.
    public static class Printout
    {
        public const short PDF = 0;
        public const short CSV = 1;
    }

    // Values of Listaparams.pdfoldaltip, the page type combo's index (0 Álló, 1 Fekvő).
    public static class Oldaltip
    {
        public const int Fekvo = 1;
    }
}
