namespace TechnologicalKernel.Functions
{
    /// <summary>
    /// The buffers that the functions convertor turns between the FDT and the kernel formats.
    /// </summary>
    public enum FunctionsFormatId
    {
        GetFunctionsArgs,
        GetFunctionsRet,
        InvokeFunctionRequestArgs,
        EnablePrivateDialogArgs,
        SetSystemGuiLabelArgs,
        OpenScreenInModalWindowArgs,
        OpenScreenInModalWindowRet,
        OpenScreenInEmbbeddedWindowArgs,
        OpenScreenInEmbbeddedWindowRet,
        OpenScreenMessageInModalWindowArgs,
        OpenScreenMessageInModalWindowRet
    }
}
