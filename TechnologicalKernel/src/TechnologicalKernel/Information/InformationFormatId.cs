namespace TechnologicalKernel.Information
{
    /// <summary>
    /// The buffers that the information convertor turns between the FDT and the kernel formats.
    /// </summary>
    public enum InformationFormatId
    {
        PropertyList
    }
}
