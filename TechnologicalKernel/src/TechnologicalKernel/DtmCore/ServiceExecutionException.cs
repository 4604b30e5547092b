/*
 * Exception type that carries only a message for a failed service execution.
 */
using System;

namespace TechnologicalKernel.DtmCore
{
    class ServiceExecutionException : Exception 
    {
        public ServiceExecutionException(string message) : base(message) {}
    }
}
