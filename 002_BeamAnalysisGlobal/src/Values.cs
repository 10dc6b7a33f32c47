namespace BeamAnalysisGlobal
{
    /// <summary>
    /// App-wide values, imported with `using static BeamAnalysisGlobal.Values` by the screens.
    /// </summary>
    public static class Values
    {
    }
}
