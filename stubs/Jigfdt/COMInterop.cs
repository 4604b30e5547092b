// Stand-in for the FDT host's interop assembly: the COM persistence interfaces through which a
// frame saves and loads a DTM's data, with only the members that this program calls or implements.
using System;

namespace Jigfdt.COMInterop
{
    public interface UCOMIPersist
    {
        void GetClassID(out Guid pClassID);
    }

    public interface UCOMIPersistPropertyBag : UCOMIPersist
    {
        void InitNew();
        void Load(UCOMIPropertyBag pPropBag, UCOMIErrorLog pErrorLog);
        void Save(UCOMIPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties);
    }

    public interface UCOMIPropertyBag
    {
        void Read(string pszPropName, out object pVar, UCOMIErrorLog pErrorLog);
        void Write(string pszPropName, ref object pVar);
    }

    public interface UCOMIErrorLog
    {
    }
}
