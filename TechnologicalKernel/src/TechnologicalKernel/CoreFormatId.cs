namespace TechnologicalKernel
{
    /// <summary>
    /// The buffers that the core convertor turns between the FDT and the kernel formats.
    /// </summary>
    public enum CoreFormatId
    {
        UserInfo,
        DtmInfo,
        DeviceInfo,
        DtmDocumentation,
        Parameters,
        StdError,
        ZallanexError
    }
}
