/*
 * Singleton logger that writes each message as one line to standard output; the private
 * constructor keeps INSTANCE the only instance.
 */
using System;

namespace LocalizationTools
{
	public class ConsoleLog : ILog
	{
        public static readonly ILog INSTANCE = new ConsoleLog();
        /// <summary>
        /// private ctor
        /// </summary>
        private ConsoleLog() { }

        public void Log(string message)
        {
            System.Console.WriteLine(message);
        }
		
	}
}
