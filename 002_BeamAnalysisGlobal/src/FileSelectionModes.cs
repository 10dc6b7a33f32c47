namespace BeamAnalysisGlobal
{
    /// <summary>
    /// What a file picked in the system file chooser is for (Database.PendingFileSelection).
    /// </summary>
    public enum FileSelectionModes { None, OpenProject, SaveProject }
}
