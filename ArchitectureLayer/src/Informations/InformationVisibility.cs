namespace ArchitectureLayer.Informations
{
    /// <summary>
    /// Marks whether an information is seen only inside its domain or also by others.
    /// </summary>
    public enum InformationVisibility
    {
        Private,
        Public,
        // Spellings of the same two members used by callers.
        Hidden = Private,
        information_public = Public
    }
}
