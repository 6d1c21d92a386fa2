/*
 * Checks the static helpers of strproc without a database: parameter strings read and written as
 * XML keys with defaults, rounding, stepping voucher ids, amounts in Hungarian words and account
 * classification by prefix lists. The classification test adds a period with id 901 to the shared
 * prgvar.idoszakok list and does not remove it.
 */
using penztardotnet;
using Xunit;

namespace penztardotnet.Tests
{
    public class HelperRuleTests
    {
        [Fact]
        public void Parameter_xml_round_trips_and_falls_back_to_defaults()
        {
            string xml = "";
            // A key containing a space and an equals sign still round-trips as a string value.
            strproc.SetStringParam(ref xml, "PENZTARDEVNEM ERK=381", "EUR");
            strproc.SetBooleanParam(ref xml, "HP_AFAGYUJTO_KELL", true);
            strproc.SetIntegerParam(ref xml, "HP_BIZONYLAT_PRINT_KIADPELDANY", 3);
            // Setting a key again replaces its value: the later false is what reads back.
            strproc.SetBooleanParam(ref xml, "HP_AFAGYUJTO_KELL", false);
            Assert.Equal("EUR", strproc.FindStringParam(xml, "PENZTARDEVNEM ERK=381", ""));
            Assert.False(strproc.FindBooleanParam(xml, "HP_AFAGYUJTO_KELL", true));
            Assert.Equal(3, strproc.FindIntegerParam(xml, "HP_BIZONYLAT_PRINT_KIADPELDANY", 1));
            // A key never set returns the given default, here 1.
            Assert.Equal(1, strproc.FindIntegerParam(xml, "HP_BIZONYLAT_PRINT_BEVETPELDANY", 1));
            Assert.True(strproc.FindBooleanParam("", "HP_AFAGYUJTO_KELL", true));
            // Input that is not well-formed XML yields the default rather than an exception.
            Assert.Equal("x", strproc.FindStringParam("<a><b>", "b", "x"));

            // The user profile default of BizFeladParamModi keeps its root and other keys.
            string profil = "<?xml version=\"1.0\" encoding=\"utf-16\"?><BizFeladParams><Kiadas>false</Kiadas></BizFeladParams>";
            strproc.SetBooleanParam(ref profil, "Kiadas3", true);
            // Writing a key drops the XML declaration but keeps the BizFeladParams root and its
            // existing Kiadas key.
            Assert.StartsWith("<BizFeladParams>", profil);
            Assert.True(strproc.FindBooleanParam(profil, "Kiadas3", false));
            Assert.False(strproc.FindBooleanParam(profil, "Kiadas", true));
        }

        [Fact]
        public void Rounding_goes_half_away_from_zero_and_cash_rounds_to_five()
        {
            Assert.Equal(3m, 2.5m.mker());
            Assert.Equal(-3m, strproc.mker(-2.5m, 0));
            // Decimal 2.345 to two places goes up to 2.35, not to the even 2.34.
            Assert.Equal(2.35m, 2.345m.mker(2));
            // The double 2.675 has no exact binary form, yet the helper must still give 2.68.
            Assert.Equal(2.68, 2.675.mker(2));
            // A null nullable decimal passes through as null.
            Assert.Null(((decimal?)null).mker());
            // Each result is what to add to reach a multiple of five: 1003 takes +2 to 1005, 1002
            // takes -2 to 1000, 1007 takes -2 to 1005, 1008 takes +2 to 1010, 1005 needs 0.
            Assert.Equal(new[] { 2, -2, -2, 2, 0 }, new[] { 1003, 1002, 1007, 1008, 1005 }.Select(strproc.otforintramennyitkerekit));
        }

        /// <summary>
        /// Trailing digits step with their width kept (0099 to 0100, 010 to 009); an id without
        /// digits gains 1 stepping up and stays as it is stepping down, as does 0000 stepping down.
        /// </summary>
        [Theory]
        [InlineData("B2024/0099", true, "B2024/0100")]
        [InlineData("K-010", false, "K-009")]
        [InlineData("0000", false, "0000")]
        [InlineData("ABC", true, "ABC1")]
        [InlineData("ABC", false, "ABC")]
        public void Voucher_id_steps_its_trailing_number(string azon, bool fel, string vart)
        {
            Assert.Equal(vart, strproc.IncrementBizAzon(azon, fel));
        }

        /// <summary>
        /// The whole part is rounded, so 220.999 reads as 221 with no fillér; a fraction gives
        /// fillér words, 0.5 as fifty and 0.07 as seven with nulla for the whole part; hyphens join
        /// groups from 2000 up only when a later group is non-zero, so 2002 and 1001012 have them
        /// while 22000 and 1234 do not.
        /// </summary>
        [Theory]
        [InlineData(1234.5, "ezerkétszázharmincnégy", "ötven fillér")]
        [InlineData(2002, "kétezer-kettő", "")]
        [InlineData(22000, "huszonkétezer", "")]
        [InlineData(1001012, "egymillió-egyezer-tizenkettő", "")]
        [InlineData(220.999, "kétszázhuszonegy", "")]
        [InlineData(0.07, "nulla", "hét fillér")]
        public void Amount_is_written_in_hungarian_words(double osszeg, string betu, string fill)
        {
            Assert.Equal(betu, strproc.betusszam(osszeg));
            Assert.Equal(fill, strproc.filler(osszeg));
        }

        [Fact]
        public void Accounts_are_classified_by_the_periods_prefix_lists()
        {
            string p = "";
            strproc.SetStringParam(ref p, "APENZTARFOKSZAM", "381");
            strproc.SetStringParam(ref p, "DBANKFOKSZAM", "3841,3842");
            strproc.SetStringParam(ref p, "kt_kulf_szall_fkszamok", "454");
            strproc.SetStringParam(ref p, "JAFAEVI", "467");
            // Classification reads these lists from the period's hpparam, found by the period id
            // passed to each check.
            prgvar.idoszakok.Add(new idoszakwidthparams { idoszak_azonosito = 901, hpparam = p });

            Assert.True(strproc.Penztarvagybank_e("3811", "F", 901));
            // Comma-separated lists match by prefix: 38421 starts with 3842, while 3843 starts
            // with neither entry.
            Assert.True(strproc.Penztarvagybank_e("38421", "", 901, ""));
            Assert.False(strproc.Penztarvagybank_e("3843", "", 901, ""));
            // An id with no registered period classifies nothing, even for an account that matches
            // 901's prefix.
            Assert.False(strproc.Penztarvagybank_e("3811", "", 902, ""));
            Assert.True(strproc.Vevovagyszallito_e("4541", "", 901, ""));
            Assert.False(strproc.Vevovagyszallito_e("381", "", 901, ""));
            Assert.True(strproc.AFAfokonyviszam_e("467", "", 901, ""));
            Assert.False(strproc.AFAfokonyviszam_e("454", "", 901, ""));
        }
    }
}
