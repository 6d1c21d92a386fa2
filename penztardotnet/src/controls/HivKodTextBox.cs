using penztardotnet;

namespace TextBox
{
    /// <summary>
    /// Document-number box over tukor (a partner's documents): offers and takes only listed numbers.
    /// </summary>
    public class HivKodTextBox : KodTextBox<HivDisplay>
    {
        protected override string Kod(HivDisplay x) => x.bsz;

        protected override string Nev(HivDisplay x) => $"{x.dat:yyyy.MM.dd}  {x.br:N2}  {x.hore}";
    }
}
