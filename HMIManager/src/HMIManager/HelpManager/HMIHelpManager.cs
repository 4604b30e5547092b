/*
 * Turns a help request for a tagged control into an opened help document, either through WinForms
 * Help for chm files or through a DDE conversation with Acrobat Reader for pdf files. Each
 * ShowHelp entry point takes the HHID value from the tag string, asks the HMI manager for that
 * value's help data, packs it into a HelpContext and then picks the viewer by mime type and
 * navigation type. SetHMIManager has to run first, because every help lookup and the show-help
 * setting go through hmiManager. One PdfHelper is created on the first pdf request and then
 * reused, so its DDE client and connection carry over between requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid.Grouping;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.BaseClassContainer;
using HMIManager.Manager;
using System.Diagnostics;

namespace HMIManager.HelpManager
{
	//structure to represent HelpContext
	public struct HelpContext
	{
		/// <summary>
		/// Absolute path, built by combining the manager's bin path with the relative file path
		/// from the help data.
		/// </summary>
		public string FilePath;
		/// <summary>
		/// Parsed from the help data and compared with the navigation constants; it stays 0 (topic
		/// id) when parsing fails.
		/// </summary>
		public int NavigationType;
		/// <summary>
		/// Topic id, topic, named destination or page number, depending on NavigationType; null or
		/// empty makes every ShowHelp variant stop.
		/// </summary>
		public string Context;
		/// <summary>
		/// Compared lower-cased with application/chm and application/pdf; any other value opens
		/// nothing.
		/// </summary>
		public string MimeType;
	}
	public class HMIHelpManager : IHelpManager
	{
		/// <summary>
		/// Supplies help data, the bin path, the show-help setting and ExtraDataPM values; assigned
		/// only through SetHMIManager.
		/// </summary>
		HMIManager.Manager.HMIManager hmiManager;

		/// <summary>
		/// Acrobat reader API for better handling doxygen pdf outputs
		/// </summary>
		PdfHelper pdfHelper;
		public void SetHMIManager(HMIManager.Manager.HMIManager manager)
		{
			this.hmiManager = manager;
		}
		// called by the help manager
		public void ShowHelp(string deviceID)
		{
			if (string.IsNullOrEmpty(deviceID))
			{
				return;
			}

			// get helpEntries from the wrapper service command
			string helpParams = GetDisplayHelpParams(deviceID);

			if (string.IsNullOrEmpty(helpParams))
			{
				return;
			}

			// When the manager returns no data, GetHelpContext gives a default struct whose
			// Context is null, so the check below also covers that case.
			HelpContext helpContext = GetHelpContext(helpParams);
			if (string.IsNullOrEmpty(helpContext.Context))
			{
				return;
			}

			// Reaching here means the help data was present, so MimeType has been assigned.
			if (helpContext.MimeType.ToLower() == CommonDomain.HelpManager.Common.Constants._FILE_TYPE_CHM)
			{
				if (helpContext.NavigationType == CommonDomain.HelpManager.Common.Constants._NAVIGATION_TYPE_TOPICID)
				{
					// A null parent shows help without an owner; for chm files, navigation types 2
					// and 3 match no branch and show nothing.
					Help.ShowHelp(null, helpContext.FilePath, HelpNavigator.TopicId, helpContext.Context);
				}
				else if (helpContext.NavigationType == CommonDomain.HelpManager.Common.Constants._NAVIGATION_TYPE_TOPIC)
				{
					Help.ShowHelp(null, helpContext.FilePath, helpContext.Context);
				}
			}
			else if (helpContext.MimeType.ToLower() == CommonDomain.HelpManager.Common.Constants._FILE_TYPE_PDF)
			{
				// Built lazily because the constructor reads the registry and creates the DDE
				// client.
				if (pdfHelper == null)
				{
					pdfHelper = new PdfHelper();
				}
				// Also catches the Win32Exception that Connect rethrows when AcroRd32.exe cannot
				// be started; the false returned by OpenPageNo or OpenNamedDest is ignored.
				try
				{
					if (helpContext.NavigationType == CommonDomain.HelpManager.Common.Constants._NAVIGATION_TYPE_PAGENO)
					{
						// Context holds the page number text, which goes unchanged into the
						// DocGoTo command.
						pdfHelper.OpenPageNo(helpContext.FilePath, helpContext.Context);
					}
					else if (helpContext.NavigationType == CommonDomain.HelpManager.Common.Constants._NAVIGATION_TYPE_NAMEDDEST)
					{
						pdfHelper.OpenNamedDest(helpContext.FilePath, helpContext.Context);
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine("Help:: Error launching pdf help. Message=" + ex.Message);
				}
			}
		}

		/// <summary>
		/// This interface is called when right clicking in the control
		/// returns true if help was launched successfully
		/// </summary>
		/// <param name="deviceID"></param>
		/// <returns></returns>
		public bool ShowHelp2(Control control,string deviceID)
		{
			if (string.IsNullOrEmpty(deviceID))
			{
				return false;
			}

			// When the manager's show-help setting is off, false tells the caller that no help was
			// launched.
			if(!ShowContextHelp())
			{
				return false;
			}
			
			// get helpEntries from the wrapper service command
			string helpParams = GetDisplayHelpParams(deviceID);

			if (string.IsNullOrEmpty(helpParams))
			{
				return false;
			}

			HelpContext helpContext = GetHelpContext(helpParams);
			if (string.IsNullOrEmpty(helpContext.Context))
			{
				return false;
			}

			if (helpContext.MimeType.ToLower() == CommonDomain.HelpManager.Common.Constants._FILE_TYPE_CHM)
			{
				if (helpContext.NavigationType == CommonDomain.HelpManager.Common.Constants._NAVIGATION_TYPE_TOPICID)
				{
					Help.ShowHelp(control, helpContext.FilePath, HelpNavigator.TopicId, helpContext.Context);
				}
				else if (helpContext.NavigationType == CommonDomain.HelpManager.Common.Constants._NAVIGATION_TYPE_TOPIC)
				{
					Help.ShowHelp(control, helpContext.FilePath, helpContext.Context);
				}
			}
			else if (helpContext.MimeType.ToLower() == CommonDomain.HelpManager.Common.Constants._FILE_TYPE_PDF)
			{
				if (pdfHelper == null)
				{
					pdfHelper = new PdfHelper();
				}
				try
				{
					if (helpContext.NavigationType == CommonDomain.HelpManager.Common.Constants._NAVIGATION_TYPE_PAGENO)
					{
						pdfHelper.OpenPageNo(helpContext.FilePath, helpContext.Context);
					}
					else if (helpContext.NavigationType == CommonDomain.HelpManager.Common.Constants._NAVIGATION_TYPE_NAMEDDEST)
					{
						pdfHelper.OpenNamedDest(helpContext.FilePath, helpContext.Context);
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine("Help:: Error launching pdf help. Message=" + ex.Message);
				}
			}

			// True only means the lookup succeeded; it is also returned when no viewer branch
			// matched or the pdf could not be opened.
			return true;
		}

		/// <summary>
		/// Same flow as ShowHelp(string), but the control becomes the chm help owner and the
		/// show-help setting is not checked.
		/// </summary>
		public void ShowHelp(Control control, string deviceID)
		{
			if (string.IsNullOrEmpty(deviceID))
			{
				return;
			}

			// get helpEntries from the wrapper service command
			string helpParams = GetDisplayHelpParams(deviceID);

			if (string.IsNullOrEmpty(helpParams))
			{
				return;
			}

			HelpContext helpContext = GetHelpContext(helpParams);

			if (string.IsNullOrEmpty(helpContext.Context))
			{
				return;
			}

			if (helpContext.MimeType.ToLower() == CommonDomain.HelpManager.Common.Constants._FILE_TYPE_CHM)
			{
				if (helpContext.NavigationType == CommonDomain.HelpManager.Common.Constants._NAVIGATION_TYPE_TOPICID)
				{
					Help.ShowHelp(control,helpContext.FilePath, HelpNavigator.TopicId, helpContext.Context);
				}
				else if (helpContext.NavigationType == CommonDomain.HelpManager.Common.Constants._NAVIGATION_TYPE_TOPIC)
				{
					Help.ShowHelp(control,helpContext.FilePath, helpContext.Context) ;
				}
			}
			else if (helpContext.MimeType.ToLower() == CommonDomain.HelpManager.Common.Constants._FILE_TYPE_PDF)
			{
				if (pdfHelper == null)
				{
					pdfHelper = new PdfHelper();
				}
				try
				{
					if (helpContext.NavigationType == CommonDomain.HelpManager.Common.Constants._NAVIGATION_TYPE_PAGENO)
					{
						pdfHelper.OpenPageNo(helpContext.FilePath, helpContext.Context);
					}
					else if (helpContext.NavigationType == CommonDomain.HelpManager.Common.Constants._NAVIGATION_TYPE_NAMEDDEST)
					{
						pdfHelper.OpenNamedDest(helpContext.FilePath, helpContext.Context);
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine("Help:: Error launching pdf help. Message=" + ex.Message);
				}
			}

		}
		/// <summary>
		/// Gets the help identifier, the value of the first HHID key in the tag
		/// </summary>
		/// <param name="TagValue"></param>
		/// <returns></returns>
		private string GetDisplayHelpParams(string TagValue)
		{
			// Example: "Name=x;HHID=Pump01" splits into "Name=x" and "HHID=Pump01".
			string[] tagParts = TagValue.Split(CommonDomain.HelpManager.Common.Constants._HHID_DELIMITER);

			// obtain the value of the first instance of the key HHID=
			foreach (string param in tagParts)
			{
				if (param.Contains(CommonDomain.HelpManager.Common.Constants._HHID))
				{
					// Contains alone would also accept parts such as "xHHID=1"; only a part that
					// starts with HHID is used, and the first such part wins.
					if (param.StartsWith("HHID", StringComparison.Ordinal))
					{
						// Removes the four letters plus the one character after them, so
						// "HHID=Pump01" gives "Pump01"; the part needs at least one character
						// after HHID.
						return param.Remove(0, CommonDomain.HelpManager.Common.Constants._HHID.Length + 1);
					}
				}
			}

			// Null makes the callers stop before any help data is requested.
			return null;
		}

		/// <summary>
		/// The argument is the HHID value taken from the tag, not the raw tag.
		/// </summary>
		private HelpContext GetHelpContext(string deviceID)
		{
			// query the GUIManager 
			HelpContext helpContext = new HelpContext();
			// The array is read as relative file path, navigation type, context and mime type, so
			// it needs at least four items.
			object[] Params = hmiManager.RetreiveHelpData(deviceID);

			if (Params != null)
			{
                // Example: bin path "C:\App\bin" and "Help\Pump.pdf" give
                // "C:\App\bin\Help\Pump.pdf"; a rooted second part is returned by Path.Combine as
                // it is.
                string fullFilePath =  Path.Combine(this.hmiManager.GetFullAbsoluteBinPath().ToString() , Params[0].ToString() );
				helpContext.FilePath = fullFilePath;
                int navigationType;
                // Text such as "abc" fails to parse, leaves 0 and so selects topic-id navigation.
                int.TryParse(Params[1].ToString(), out navigationType);
				helpContext.NavigationType = navigationType;
				helpContext.Context = Params[2].ToString();
				helpContext.MimeType = Params[3].ToString();
			}
			return helpContext;
		}

		public object GetFromExtraDataPM( string attributeFullPath )
		{
			return hmiManager.GetFromExtraDataPM( attributeFullPath ); ;
		}

		public bool ShowContextHelp()
		{
			return hmiManager.GetShowHelp();
		}
	}

	/// <summary>
	/// Drives Acrobat Reader over DDE: DocOpen and then a go-to command, each sent only after the
	/// client is connected.
	/// </summary>
	public sealed class PdfHelper
	{
		private NDde.Client.DdeClient ddeClient;

		public PdfHelper()
		{
			string application = string.Empty;
			string topic = string.Empty;

			// GetApplicationId sets both values or neither, so the check below falls back to the
			// Acroview/Control constants only when nothing was found.
			GetApplicationId(out application, out topic);

			if (string.IsNullOrEmpty(application) && string.IsNullOrEmpty(topic))
			{
				ddeClient = new NDde.Client.DdeClient(CommonDomain.HelpManager.Common.Constants.DDE_SERVICE_ID,
													CommonDomain.HelpManager.Common.Constants.DDE_TOPIC_ID);
			}
			else
			{
				ddeClient = new NDde.Client.DdeClient(application, topic);
			}

		}

		private void GetApplicationId(out string application, out string topic)
		{
			application = string.Empty;
			topic = string.Empty;

			try
			{

				// Reads the default values of the acrobat ddeexec keys; when both are missing, the
				// same keys are tried under HKLM\SOFTWARE\Classes.
				object applicationKey = Microsoft.Win32.Registry.GetValue(@"HKEY_CLASSES_ROOT\acrobat\shell\open\ddeexec\application", "", null);
				object topicKey = Microsoft.Win32.Registry.GetValue(@"HKEY_CLASSES_ROOT\acrobat\shell\open\ddeexec\topic", "", null);

				//.NET UWP we have to check reg keys inside HKEY_LOCAL_MACHINE
				if (applicationKey == null && topicKey == null)
				{
					applicationKey = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\acrobat\shell\open\ddeexec\application", "", null);
					topicKey = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\acrobat\shell\open\ddeexec\topic", "", null);
				}
				int major;
				string version = GetAdobeInstalledVersion();
				int.TryParse(version, out major);
				if (applicationKey != null && topicKey != null)
				{
					// A major version of 10 or more replaces the registered service name, e.g.
					// "11" gives "AcroviewR11"; an empty or unparsable version yields 0 and keeps
					// the registry value.
					application = major >= 10 ? "AcroviewR" + major : applicationKey.ToString();
					topic = topicKey.ToString();
				}
			}
			catch (Exception ex)
			{
				// Any failure leaves both outputs empty, which makes the constructor use the
				// fallback constants.
				Debug.WriteLine("Help::Error while getting dde application/topic. Message=" + ex.Message);
			}

		}

		/// <summary>
		/// Reads the subkeys of Adobe\Acrobat Reader under SOFTWARE, or under Wow6432Node on 64-bit
		/// systems; every subkey overwrites the result, so the last one wins.
		/// </summary>
		private string GetAdobeInstalledVersion()
		{
			string acrobatVersion = string.Empty;

			try
			{
				//In case of unistalled versions, the acrobat root key may exist, but does not necessariliy mean we have an acro reader vserion installed.
				Microsoft.Win32.RegistryKey acrobat = null;
				//.NET UWP - For 64 bits system , look in WOW6432Node key
				string softwareKeyRoot = CommonTools.Application.ApplicationInformation.Is64Bit() ? @"SOFTWARE\Wow6432Node" : @"SOFTWARE\";
                // If the software key cannot be opened, the exception on the next line is caught
                // and the empty version is returned.
                var softwareKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(softwareKeyRoot);
                var adobeKey = softwareKey.OpenSubKey("Adobe");
				if (adobeKey != null)
				{
				    acrobat = adobeKey.OpenSubKey("Acrobat Reader");
				}
				if (acrobat != null)
				{
					string[] acrobatInstalledVersion = acrobat.GetSubKeyNames();
					foreach (string VersionFound in acrobatInstalledVersion)
					{
						if (string.Equals(VersionFound, "DC"))
						{
							object defaultIconRegKeyValue = Microsoft.Win32.Registry.GetValue("HKEY_CLASSES_ROOT\\acrobat\\DefaultIcon\\", "", null);
							if (defaultIconRegKeyValue != null)
							{
								// For "DC" the version comes from the file major part of the file
								// named by the acrobat DefaultIcon value.
								FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(defaultIconRegKeyValue.ToString());
								acrobatVersion = fileVersion.FileMajorPart.ToString();
							}
						}
						else
						{
							// "11.0" gives "11"; a name without '.' makes Substring throw, and the
							// catch keeps whatever version was found before.
							acrobatVersion = VersionFound.Substring(0, VersionFound.IndexOf('.'));
						}
					}
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine("Error in GetAdobeInstalledVersion() Error=" + ex.Message);
			}
			return acrobatVersion;
		}

		/// <summary>
		/// Tries once to connect; on the first DdeException it starts AcroRd32.exe and tries once
		/// more, and a second failure ends the loop.
		/// </summary>
		public bool Connect()
		{
			bool connected = false;
			bool shouldKillExisted = false;
			bool shouldContinue = false;

			while (!connected | shouldContinue)
			{
				try
				{
					// Connect to server.
					ddeClient.Connect();
					connected = true;
					shouldContinue = false;
				}
				catch (NDde.DdeException Ex)
				{
					Debug.WriteLine("Help::Exception opening the PDF Help. Message=" + Ex.Message);
					if (!shouldKillExisted)
					{
						try
						{
							System.Diagnostics.Process Proc = new Process();
							Proc.StartInfo.FileName = CommonDomain.HelpManager.Common.Constants._ACROBAT_EXE;
							Proc.Start();
							// Waits until Acrobat is idle, so that its DDE server can be running
							// before the retry.
							Proc.WaitForInputIdle();
						}
						catch (System.ComponentModel.Win32Exception w32Exception)
						{
							System.Diagnostics.Debug.WriteLine("PDF Help Exception. Message=" + w32Exception.Message);
							// Not a DdeException, so it passes through the Open methods up to the
							// catch in ShowHelp.
							throw w32Exception;
						}

						shouldContinue = true;
						shouldKillExisted = true;
					}
					// something wrong in acrord32
					else
					{
						break;
					}
				}
			}
			// The answer is the client's real state, which covers both the success path and the
			// break.
			return ddeClient.IsConnected;
		}


		public bool OpenDocument(string fileName)
		{
			try
			{
				if (!ddeClient.IsConnected)
				{
					Connect();
				}
				if (ddeClient.IsConnected)
				{
					// Backslashes are doubled because the path sits inside a quoted DDE string:
					// "C:\H\a.pdf" becomes "C:\\H\\a.pdf".
					string command = string.Format(CommonDomain.HelpManager.Common.Constants.CMD_DOC_OPEN, fileName.Replace("\\", "\\\\"));
					// The timeout is 50000 ms, the same as for every command in this class.
					ddeClient.Execute(command, 50000);
				}

			}
			catch (NDde.DdeException Ex)
			{
				Debug.WriteLine("Help::Exception opening the PDF Help. Message=" + Ex.Message);
				return false;
			}
			// True is returned whenever no DdeException occurred, including when no connection
			// could be made.
			return true;
		}

		public bool OpenNamedDest(string fileName, string namedDest)
		{
			try
			{
				if (!ddeClient.IsConnected)
				{
					Connect();
				}
				if (ddeClient.IsConnected)
				{
					// first open the doc 
					string command = string.Format(CommonDomain.HelpManager.Common.Constants.CMD_DOC_OPEN, fileName.Replace("\\", "\\\\"));
					// The document is opened before the jump, and the jump command reuses the same
					// escaped path.
					ddeClient.Execute(command, 50000);
					// next go to the named dest
					string message = string.Format(CommonDomain.HelpManager.Common.Constants.CMD_GOTO_NAMEDDEST,
													fileName.Replace("\\", "\\\\"), namedDest);
					ddeClient.Execute(message, 50000);
				}

			}
			catch (NDde.DdeException Ex)
			{
				Debug.WriteLine("Help::Exception opening the PDF Help. Message=" + Ex.Message);
				return false;
			}
			return true;
		}

		public bool OpenPageNo(string fileName, string pageNo)
		{
			try
			{
				if (!ddeClient.IsConnected)
				{
					Connect();
				}
				if (ddeClient.IsConnected)
				{
					// first open the doc 
					string command = string.Format(CommonDomain.HelpManager.Common.Constants.CMD_DOC_OPEN, fileName.Replace("\\", "\\\\"));
					// Opens the document first; the page number is passed as text into DocGoTo.
					ddeClient.Execute(command, 50000);
					// next go to the pageno
					string message = string.Format(CommonDomain.HelpManager.Common.Constants.CMD_GOTO_PAGENO,
													fileName.Replace("\\", "\\\\"), pageNo);
					ddeClient.Execute(message, 50000);
				}

			}
			catch (NDde.DdeException Ex)
			{
				Debug.WriteLine("Help::Exception opening the PDF Help. Message=" + Ex.Message);
				return false;
			}
			return true;
		}
	}
}
