/*
 * Exception type that carries no data and sets no message of its own.
 */
using System;

namespace ScopeGUI
{
    public class InvalidScopeConfigFileException : Exception
    {	      
        public InvalidScopeConfigFileException()
        {
        }
    }
}
