// Stand-in for the NDde library's DdeException (no package serves NDde): the error a DDE conversation reports.
using System;

namespace NDde
{
    public class DdeException : Exception
    {
        public DdeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
