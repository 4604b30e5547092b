// Stand-in for the frame's private interop assembly: the control interface through which a frame
// reads and writes a DTM's control parameters.
namespace ZallanexPrivateControlInterface.Interop
{
    public interface ICetControlDtmInformation
    {
        void GetControlInterfaceDescription(out string pbstrXmlControlInterfaceDescription, out bool pbRet);
    }

    public interface ICetControlDtmCore
    {
        void GetControlParameters(string bstrParameterPath, out string pbstrXmlControlParameter, out bool pbRet);
        void SetControlParameters(string bstrXmlControlParameter, out bool pbRet);
    }

    public interface ICetControlDtmCore2 : ICetControlDtmCore
    {
    }
}
