namespace BeamAnalysisGlobal
{
    /// <summary>
    /// The outcome of Database.SaveProjectChanges: the project was saved (or had nothing to save), its
    /// changes were discarded, or saving did not finish.
    /// </summary>
    public enum SaveChangesResult { Error, Saved, Discarded }
}
