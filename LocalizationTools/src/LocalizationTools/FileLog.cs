/*
 * Logger that writes each message as a line to a file. The constructor creates or truncates the
 * file, and AutoFlush pushes each line out at once.
 */
using System.IO;

namespace LocalizationTools
{
	public class FileLog : ILog
	{
		StreamWriter sw;
		public FileLog(string file_p)
		{
			FileStream fs = new FileStream(file_p, FileMode.Create);
            sw = new StreamWriter(fs);
            sw.AutoFlush = true;
		}
		public void Log(string message)
		{
			sw.WriteLine(message);
		}
		
	}
}
