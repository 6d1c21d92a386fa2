/*
 * Checks a header record with its items, account rows and breakdown rows, loads such a record with
 * its children, and deletes account rows along with their breakdowns. PenztaradatokCheck validates
 * the header, then passes each item to KisTetelcheck. When felad is 1, it also passes each account
 * row to EgySorCheck and each of that row's breakdowns to EgySorFelbontasaCheck, gathering all
 * their messages into one error text. EgySorFelbontasaCheck reads three switches and an integer
 * setting from the period's hpparam text, works out a ceiling from the account row, and compares
 * amounts already broken down against it. The delete helpers that take a context remove breakdowns
 * before their parent row and do not save; the overload that opens its own context saves once at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace penztardotnet
{
  public partial class penztardataprovider
  {
    /// <summary>
    /// Returns false and appends one line to err for each rule that fails. err is cleared on entry,
    /// so callers pass a fresh string for each call and collect the messages themselves. tools is
    /// only handed on to EddigFelbontott.
    /// </summary>
    public bool EgySorFelbontasaCheck(kontirsav kadat, felbontasdisplay fadat, ref string err, bool tools)
    {
      bool result = true;
      err = string.Empty;
      using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(this.ConnString))
      {
        int idoszak_azonosito = kadat.idoszak_azonosito;

        // A row with period 0 is checked against the current period, prgvar.Aktidoszak_id.
        if (idoszak_azonosito == 0)
          idoszak_azonosito = prgvar.Aktidoszak_id;

        // The period's hpparam text supplies every setting read below.
        idoszakwidthparams idoszakparam = prgvar.idoszakok.Find((idoszakwidthparams x) => x.idoszak_azonosito == idoszak_azonosito);

        // Each switch enables one breakdown kind and defaults to false when absent: useels governs
        // m01 (kind 0), uselimit governs kh_kod (kind 1) and usehasznknyv governs kv_kod (kind 2).
        bool usehasznknyv = strproc.FindBooleanParam(idoszakparam.hpparam, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(97688), false);
        bool useels = strproc.FindBooleanParam(idoszakparam.hpparam, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(97732), false);
        bool uselimit = strproc.FindBooleanParam(idoszakparam.hpparam, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(97710), false);
        // venn is true when the integer setting is 0 or missing, because the default is 0.
        bool venn = strproc.FindIntegerParam(idoszakparam.hpparam, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(97752), 0) == 0;

        // The ceiling stays 0 when konyvtip is null or outside 1 to 7, so any positive amount
        // already broken down then exceeds it.
        double maxermany = 0.0;

        if (kadat.konyvtip != null)
        {
          switch (kadat.konyvtip.Value)
          {
            case 1:
              // Types 1 and 2 first ask Penztarvagybank_e about s27, each with its own fixed
              // argument. When it answers true, the ceiling comes from devnetto or devertek;
              // otherwise it comes from s65 or s60.
              if (strproc.Penztarvagybank_e(kadat.s27, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(90760), idoszak_azonosito, string.Empty))
              {                
                // Of the three ifs, at most one matches. venn with a non-empty s30 picks the first
                // field; every other combination picks the second. For example, venn true with s30
                // empty uses devertek here.
                if (venn && !string.IsNullOrEmpty(kadat.s30))
                  maxermany = Convert.ToDouble(kadat.devnetto);

                if (venn && string.IsNullOrEmpty(kadat.s30))
                  maxermany = Convert.ToDouble(kadat.devertek);

                if (!venn)
                  maxermany = Convert.ToDouble(kadat.devertek);
              }
              else
              {
                if (venn && !string.IsNullOrEmpty(kadat.s30))
                  maxermany = Convert.ToDouble(kadat.s65);

                if (venn && string.IsNullOrEmpty(kadat.s30))
                  maxermany = Convert.ToDouble(kadat.s60);

                if (!venn)
                  maxermany = Convert.ToDouble(kadat.s60);
              }                
              break;
            case 2:
              if (strproc.Penztarvagybank_e(kadat.s27, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(94396), idoszak_azonosito, string.Empty))
              {
                if (venn && !string.IsNullOrEmpty(kadat.s30))
                  maxermany = Convert.ToDouble(kadat.devnetto);

                if (venn && string.IsNullOrEmpty(kadat.s30))
                  maxermany = Convert.ToDouble(kadat.devertek);

                if (!venn)
                  maxermany = Convert.ToDouble(kadat.devertek);
              }
              else
              {
                if (venn && !string.IsNullOrEmpty(kadat.s30))
                  maxermany = Convert.ToDouble(kadat.s65);

                if (venn && string.IsNullOrEmpty(kadat.s30))
                  maxermany = Convert.ToDouble(kadat.s60);

                if (!venn)
                  maxermany = Convert.ToDouble(kadat.s60);
              }
              break;
            case 3:
            // Types 3 to 7 skip the Penztarvagybank_e test and take the ceiling from s65 or s60
            // under the same venn and s30 rule.
            case 4:
            case 5:
            case 6:
            case 7:
              if (venn && !string.IsNullOrEmpty(kadat.s30))
                maxermany = Convert.ToDouble(kadat.s65);

              if (venn && string.IsNullOrEmpty(kadat.s30))
                maxermany = Convert.ToDouble(kadat.s60);

              if (!venn)
                maxermany = Convert.ToDouble(kadat.s60);
              break;
          }
        }

        bool vankitoltott = false;
        // The breakdown counts as filled in only if at least one enabled kind carries a non-zero
        // code.
        vankitoltott = (useels && fadat.m01 != 0) || (uselimit && fadat.kh_kod != 0) || (usehasznknyv && fadat.kv_kod != 0);

        // The two amounts are summed, so an f_ertek of 5 with an f_ertekvaluta of -5 gives 0 and
        // is rejected like an empty breakdown.
        if (!vankitoltott || fadat.f_ertek + fadat.f_ertekvaluta == 0)
        {
          result = false;
          err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(97774) + Environment.NewLine;
        }

        if (useels && fadat.m01 != 0)
        {
          // EddigFelbontott totals kind 0 for this key in the row's currency. Equal to the ceiling
          // passes; above it fails, so with a ceiling of 100, a total of 100 is accepted and
          // 100.01 is not.
          double eddigfelbontott = this.EddigFelbontott(null, fadat.kulcs, 0, 0, kadat.devrovnev, tools);
          if (eddigfelbontott > maxermany)
          {
            // The message joins fixed texts with the ceiling, formatted by prgvar.numformat, and
            // the currency name.
            err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(97850) + string.Format(prgvar.numformat, maxermany) + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(7650) + kadat.devrovnev + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(97900) + Environment.NewLine;
            result = false;
          }
        }
                if (uselimit && fadat.kh_kod != 0)
        {
          // The same ceiling test for kind 1, the kh_kod breakdown.
          double eddigfelbontott = this.EddigFelbontott(null, fadat.kulcs, 1, 0, kadat.devrovnev, tools);

                    if (eddigfelbontott > maxermany)
          {
            err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(97928) + string.Format(prgvar.numformat, maxermany) + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(7650) + kadat.devrovnev + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(97900) + Environment.NewLine;
            result = false;
          }
        }
                if (usehasznknyv && fadat.kv_kod != 0)
        {
          // The same ceiling test for kind 2, the kv_kod breakdown.
          double eddigfelbontott = this.EddigFelbontott(null, fadat.kulcs, 2, 0, kadat.devrovnev, tools);

                    if (eddigfelbontott > maxermany)
          {
            err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(97982) + string.Format(prgvar.numformat, maxermany) + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(7650) + kadat.devrovnev + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(97900) + Environment.NewLine;
            result = false;
          }
        }
                // Every non-zero code must exist as a breakdown type of its kind in
                // FelbonttipLetezik, whether or not its switch is on.
                if (fadat.m01 != 0 && !this.FelbonttipLetezik(_wkdc, 0, fadat.m01.GetValueOrDefault()))
        {
          err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(98040) + Environment.NewLine;
          result = false;
        }
                if (fadat.kh_kod != 0 && !this.FelbonttipLetezik(_wkdc, 1, fadat.kh_kod.GetValueOrDefault()))
        {
          err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(98138) + Environment.NewLine;
          result = false;
        }
                if (fadat.kv_kod != 0 && !this.FelbonttipLetezik(_wkdc, 2, fadat.kv_kod.GetValueOrDefault()))
        {
          err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(98240) + Environment.NewLine;
          result = false;
        }

        // A code filled in for a disabled kind is rejected. Together with the existence test
        // above, one code can produce two messages.
        if (!useels && fadat.m01 != 0)
        {
          err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(98346) + Environment.NewLine;
          result = false;
        }
                if (!uselimit && fadat.kh_kod != 0)
        {
          err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(98504) + Environment.NewLine;
          result = false;
        }

        if (!usehasznknyv && fadat.kv_kod != 0)
        {
          err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(98666) + Environment.NewLine;
          result = false;
        }
      }
      return result;
    }

    /// <summary>
    /// Marks every felbontasr row with this key for removal without saving, so the caller's
    /// SaveChanges commits it.
    /// </summary>
    public void KontirsavrTorolFelbontas(kontir_elsoEntities _wkdc, int kulcs)
    {
      foreach (felbontasr torlendo in 
        from x in _wkdc.felbontasr
        where x.kulcs == kulcs
        select x)
      {
        _wkdc.felbontasr.Remove(torlendo);
      }
    }

    /// <summary>
    /// Same as KontirsavrTorolFelbontas, but for felbontas_kont rows; it does not save either.
    /// </summary>
    public void KontirsavTorolFelbontas(kontir_elsoEntities _wkdc, int kulcs)
    {
      foreach (felbontas_kont torlendo in 
        from x in _wkdc.felbontas_kont
        where x.kulcs == kulcs
        select x)
      {
        _wkdc.felbontas_kont.Remove(torlendo);
      }
    }

    /// <summary>
    /// Removes the breakdowns before the row itself and leaves saving to the caller.
    /// </summary>
    public void EgykontirsavrTorol(kontir_elsoEntities _wkdc, kontirsavr item)
    {
      this.KontirsavrTorolFelbontas(_wkdc, item.kulcs);
      _wkdc.kontirsavr.Remove(item);
    }

    /// <summary>
    /// Opens its own context, removes every kontirsavr row whose key matches adat.kulcs together
    /// with its breakdowns, and saves once. Any exception, including one from SaveChanges, yields
    /// false.
    /// </summary>
    public bool EgykontirsavrTorol(kontirsavdisplay adat)
    {
      bool result;
      try
      {
        using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(this.ConnString))
        {
          foreach (kontirsavr torlendo in 
            from x in _wkdc.kontirsavr
            where x.kulcs == adat.kulcs
            select x)
          {
            this.KontirsavrTorolFelbontas(_wkdc, torlendo.kulcs);
            _wkdc.kontirsavr.Remove(torlendo);
          }
          _wkdc.SaveChanges();
        }
        result = true;
      }
      catch
      {
        result = false;
      }
      return result;
    }
    /// <summary>
    /// Fills adat in place and returns false on any exception, which can leave adat partly filled.
    /// </summary>
    public bool Penztaradatokkiolvas(ref penztarfejdisplay adat)
    {
      bool result;
      try
      {
        using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(this.ConnString))
        {
          // A header id of 0 loads the items from GetallPenztartetel(0, false) and reads their
          // account rows by hptetelid. Otherwise the header is read first, and the archive
          // variants are used, keyed by bizonylatid, with true passed to GetAllFelbontas.
          if (adat.penztarfejid == 0)
          {
            adat.tetelek = this.GetallPenztartetel(0, false);
            // Account rows and breakdowns are loaded only when felad is 1; otherwise the items
            // keep whatever kontirozasok they came with.
            if (adat.felad == 1)
              foreach (penztarteteldisplay tetel in adat.tetelek)
              {
                tetel.kontirozasok = this.GetAllKontirsavrbizonylathoz(tetel.hptetelid, 1, 11, string.Empty, 0);
                foreach (kontirsavdisplay kontirsor in tetel.kontirozasok)
                {
                  kontirsor.felbontasok = this.GetAllFelbontas(kontirsor.kulcs, false);
                }
              }
          }
          else
          {
            this.Penztarfejkiolvas(_wkdc, adat);
            adat.tetelek = this.GetallPenztartetel(adat.penztarfejid, true);
            if (adat.felad == 1)
              foreach (penztarteteldisplay tetel in adat.tetelek)
              {
                tetel.kontirozasok = this.GetAllKontirsavbizonylathozArchiv(tetel.bizonylatid, 1, string.Empty);
                foreach (kontirsavdisplay kontirsor in tetel.kontirozasok)
                {
                  kontirsor.felbontasok = this.GetAllFelbontas(kontirsor.kulcs, true);
                }
              }
          }
        }
        result = true;
      }
      catch
      {
        result = false;
      }
      return result;
    }

    /// <summary>
    /// Unlike EgySorFelbontasaCheck, this method appends to err without clearing it. An exception
    /// returns false and keeps the messages gathered up to that point.
    /// </summary>
    public bool PenztaradatokCheck(ref string err, penztarfejdisplay adat)
    {
      
      try
      {
        bool result = true;
        using (kontir_elsoEntities _wkdc = new kontir_elsoEntities(this.ConnString))
        {
          if (adat.partnerid == 0)
          {
            result = false;
            err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(98832) + Environment.NewLine;
          }
          else
          {
            partner partner = new partner();

            // The partner must both be readable and come back with a non-zero partnerid.
            if (!this.Egypartnerkiolvas(null, adat.partnerid, ref partner) ||
              partner.partnerid == 0)
            {
              result = false;
              err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(98916) + Environment.NewLine;
            }
          }
          // DateTime.MinValue is treated as a missing date, so the date-range and ordering checks
          // are skipped.
          if (adat.bdatum == DateTime.MinValue)
          {
            result = false;
            err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99028) + Environment.NewLine;
          }
          else
          {
            // Rejects the date if any non-cancelled record with the same period, hppenztarid and
            // kiorbe has a later bdatum. The same date is allowed.
            if ((
                  from x in _wkdc.penztarfej
                  where x.idoszak_azonosito == adat.idoszak_azonosito &&
                  x.hppenztarid == adat.hppenztarid &&
                  x.kiorbe == adat.kiorbe &&
                  x.storno == 0 && 
                  x.bdatum>adat.bdatum
                  select x)
                .Any<penztarfej>())
            {
              result = false;
              err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99120) + Environment.NewLine;
            }

            DateTime bdatum = adat.bdatum;
            DateTime? idoszak_vege = prgvar.Aktidoszak.idoszak_vege;
            // An open-ended current period caps the date at today plus two months.
            DateTime felsodatum = idoszak_vege.HasValue ? idoszak_vege.GetValueOrDefault() : DateTime.Today.AddMonths(2);

            // Both bounds come from prgvar.Aktidoszak, not from adat.idoszak_azonosito.
            if (bdatum < prgvar.Aktidoszak.idoszak_kezdete || felsodatum < adat.bdatum)
            {
              result = false;
              err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99256) + Environment.NewLine;
            }
            // The parameter name joins a fixed text, the year, another fixed text and the month
            // without padding, so March gives 3. A missing parameter counts as false and rejects
            // the date.
            if (!strproc.FindBooleanParam(prgvar.Aktidoszak.hpparam, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(91372) + adat.bdatum.Year.ToString() + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(91398) + adat.bdatum.Month.ToString(), false))
            {
              result = false;
              err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99374) + Environment.NewLine;
            }
          }
          // A currency other than the fixed code needs a currency record that can be read, and a
          // positive osszegdeviza when one is given.
          if (adat.devrovnev != fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49116))
          {
            decimal? osszegdeviza = adat.osszegdeviza;
            // A null osszegdeviza has HasValue false and passes. Only a present zero or negative
            // value fails.
            if (osszegdeviza.GetValueOrDefault() <= decimal.Zero & osszegdeviza.HasValue)
            {
              result = false;
              err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99508) + Environment.NewLine;
            }
            devizatip devizatip = new devizatip();
            if (!this.EgyDevizaadatkiolvas(_wkdc, adat.devrovnev, ref devizatip) || string.IsNullOrEmpty(devizatip.devrovnev))
            {
              result = false;
              err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(94592) + Environment.NewLine;
            }
          }
          else
          {
            // In the fixed currency, osszeg itself must be positive.
            if (adat.osszeg <= decimal.Zero)
            {
              result = false;
              err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99508) + Environment.NewLine;
            }
          }
          // A header without items fails, and the loop below then does nothing.
          if (adat.tetelek.Count<penztarteteldisplay>() == 0)
          {
            result = false;
            err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99638) + Environment.NewLine;
          }
          foreach (penztarteteldisplay tetel in adat.tetelek)
          {
            // result is and-ed, so one failing item keeps the whole result false. KisTetelcheck
            // appends to err directly, so its messages come before the account-row messages for
            // the same item.
            result &= this.KisTetelcheck(adat, tetel, ref err, adat.devrovnev != fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49116), adat.kiorbe == 1);
            if (adat.felad == 1)
            {
              if (tetel.kontirozasok.Count<kontirsavdisplay>() == 0)
              {
                result = false;
                err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99682) + Environment.NewLine;
              }
              else
              {
                // kontirosszeg sums s60 in the fixed currency and devertek otherwise, with nulls
                // counting as 0. For example, rows of 60 and 40 match an item total of 100
                // exactly; 99.99 would fail.
                decimal kontirosszeg = default(decimal);
                string kontirhibak = string.Empty;
                foreach (kontirsavdisplay kontirsor in tetel.kontirozasok)
                {
                  // Both checks clear the text they are given, so each call gets its own and the
                  // messages are added up here.
                  string sorhiba = string.Empty;
                  result &= this.EgySorCheck(kontirsor, ref sorhiba);
                  kontirhibak += sorhiba;
                  if (adat.devrovnev == fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49116))
                  {
                    kontirosszeg += kontirsor.s60.GetValueOrDefault();
                  }
                  else
                  {
                    kontirosszeg += kontirsor.devertek.GetValueOrDefault();
                  }
                  string felbontashibak = string.Empty;
                  foreach (felbontasdisplay felbontas in kontirsor.felbontasok)
                  {
                    string felbontashiba = string.Empty;
                    // tools is always false from here.
                    result &= this.EgySorFelbontasaCheck(kontirsor, felbontas, ref felbontashiba, false);
                    felbontashibak += felbontashiba;
                  }
                  kontirhibak += felbontashibak;
                }
                err += kontirhibak;
                // The comparison is exact decimal equality, using brutto_osszesen for other
                // currencies and brutto_osszesen_ft for the fixed one.
                if (adat.devrovnev != fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49116) && kontirosszeg != tetel.brutto_osszesen)
                {
                  result = false;
                  err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99736) + Environment.NewLine;
                }
                if (adat.devrovnev == fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49116) && kontirosszeg != tetel.brutto_osszesen_ft)
                {
                  result = false;
                  err = err + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99736) + Environment.NewLine;
                }
              }
            }
          }
        }
        return result;
    }
      catch
      {
    // Any exception in the checks or the queries ends up here and returns false.
    return false;
}
    }
  }
}
