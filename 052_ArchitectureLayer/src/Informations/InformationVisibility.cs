namespace ArchitectureLayer.Informations
{
    /// <summary>
    /// Marks whether an information is seen only inside its domain or also by others.
    /// </summary>
    public enum InformationVisibility
    {
        Private,
        Public
    }
}
