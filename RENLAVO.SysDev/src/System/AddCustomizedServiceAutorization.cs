using System;
using ArchitectureLayer.Services;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// A product's own rule for whether one service may run now, in place of the default checks.
    /// </summary>
    public delegate ServiceResult AddCustomizedServiceAutorization(String serviceId, Object[] serviceArgs);
}
