/*
 * Exception carrying the parameter path passed to its constructor; the path can be read or
 * replaced later through ParameterPath.
 */
using System;

namespace ScopeGUI
{
    public class ParameterNotFoundException : Exception
    {
        private string parameterPath;

        public ParameterNotFoundException(string path)
        {
            parameterPath = path;
        }

        public string ParameterPath
        {
            get { return parameterPath; }
            set { parameterPath = value; }
        }
    }
}
