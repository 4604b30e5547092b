using System;
using System.Windows.Forms;

namespace AKLoader
{
	/// <summary>
	/// Starts the architecture loader frame
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new AKLoaderFrame());
		}
	}
}
