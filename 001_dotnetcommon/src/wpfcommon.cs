namespace dotnetcommon
{
    /// <summary>Imported with "using static" by the program; nothing of it is used.</summary>
    public static class wpfcommon { }
}
