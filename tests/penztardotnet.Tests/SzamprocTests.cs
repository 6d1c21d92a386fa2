/*
 * Tests the number helpers in szamproc: reading Hungarian-style number text into a double, getting
 * the decimal count and display format from a mask, filtering a typed list of codes against the
 * allowed ones, and matching a code or its name to a search text.
 */
using TextBox;
using Xunit;

namespace penztardotnet.Tests
{
    public class SzamprocTests
    {
        /// <summary>
        /// The cases show that a space, a non-breaking space or a dot group thousands and a comma
        /// starts the decimals, while "12.5" still reads as 12.5. Unreadable text and null both
        /// give 0.
        /// </summary>
        [Theory]
        [InlineData("1 234,56", 1234.56)]
        [InlineData("1\u00A0000", 1000)]
        [InlineData("1.234,5", 1234.5)]
        [InlineData("1.234.567", 1234567)]
        [InlineData("12.5", 12.5)]
        [InlineData("-3", -3)]
        [InlineData("abc", 0)]
        [InlineData(null, 0)]
        public void Ertek_reads_hungarian_input(string text, double expected)
        {
            // The last argument compares to 6 decimal places, so binary rounding in the parsed
            // double does not fail the test.
            Assert.Equal(expected, szamproc.Ertek(text), 6);
        }

        /// <summary>
        /// A null mask gives -1 decimals, and Formaz then shows the value with its own single
        /// decimal. Every other mask here pads 1234.5 to its fixed decimal count.
        /// </summary>
        [Theory]
        [InlineData("999 999 999,99", 2, "1 234,50")]
        [InlineData("12 999 999 999", 0, "1 235")]
        [InlineData("9.000.000.000.000.000", 0, "1 235")]
        [InlineData("9.0.0", 2, "1 234,50")]
        [InlineData(null, -1, "1 234,5")]
        public void Mask_gives_the_decimals_shown(string mask, int decimals, string shown)
        {
            Assert.Equal(decimals, szamproc.Tizedesek(mask));
            Assert.Equal(shown, szamproc.Formaz(1234.5, mask));
        }

        /// <summary>
        /// Elfogad trims entries, drops empty and unknown ones and keeps the allowed ones in typed
        /// order. "3111" is rejected although it starts with "311". Illik matches a code prefix or
        /// the name in any case, and a null name matches only by code.
        /// </summary>
        [Fact]
        public void Boxes_offer_and_take_only_their_values()
        {
            string[] tukor = { "311", "312", "466" };
            Assert.Equal("311,312", szamproc.Elfogad(" 311, 999,,312", tukor));
            Assert.Equal("", szamproc.Elfogad("3111", tukor));
            Assert.True(szamproc.Illik("311", "Belföldi vevők", "31"));
            Assert.True(szamproc.Illik("311", "Belföldi vevők", "VEVŐ"));
            Assert.False(szamproc.Illik("466", null, "31"));
            Assert.True(szamproc.Szamjegyek("-1 234,5"));
            Assert.False(szamproc.Szamjegyek("12a"));
        }
    }
}
