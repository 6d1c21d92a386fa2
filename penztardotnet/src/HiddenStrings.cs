// Stand-ins for the hidden-string look-ups (fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln,
// StringProcess.StringResource, Module1.ExpLang, TLang.L). The strings they stand for are not in
// the source and are not decoded here: each returns an empty string. Only
// StringProcess.StrToDatetime does real work (a date parse).
using System;
using System.Globalization;

namespace fSxStKlmqHyEdGRUYu
{
    public static class m4bpguG5abU260W8Ln
    {
        public static string iAGT7PZUW(int kulcs) => string.Empty;
    }
}

namespace penztardotnet
{
    public static class StringProcess
    {
        public static string StringResource(int kulcs) => string.Empty;

        /// <summary>A date in Hungarian or invariant form; null if the text is no date.</summary>
        public static DateTime? StrToDatetime(string s)
            => DateTime.TryParse(s, new CultureInfo("hu-HU"), DateTimeStyles.None, out DateTime d)
            || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : (DateTime?)null;
    }

    public static class Module1
    {
        public static string ExpLang(int kulcs) => string.Empty;
    }

    public static class TLang
    {
        public static string L(string kulcs) => string.Empty;
    }
}
