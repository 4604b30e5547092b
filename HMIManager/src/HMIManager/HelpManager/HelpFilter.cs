using System;
using System.Windows.Forms;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.BaseClassContainer;
using Syncfusion.Windows.Forms.Grid.Grouping;
using System.Security.Permissions;
using System.Diagnostics;

namespace HMIManager.HelpManager
{
	/// <summary>
	/// Installed as an application message filter, it intercepts F1 key-down messages before they
	/// reach the focused control.
	/// </summary>
	public class HelpFilter : IMessageFilter
	{
		public event ActionEventHandler DisplayHelpEvents;
		/// <summary>
		/// Virtual key code of F1 as it appears in WParam of a key-down message.
		/// </summary>
		readonly IntPtr _F1_KEY = new IntPtr(0x70);

		public HelpFilter(ActionEventHandler displayHandler)
		{
			DisplayHelpEvents = displayHandler;
		}

		#region IMessageFilter Members

		[EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
		public bool PreFilterMessage(ref Message m)
		{
			int msg = m.Msg;
			// Trap the WM_KEYDOWN message.
			if (msg == (int)CommonDomain.HelpManager.Common.Constants.WindowsMessages.WM_KEYDOWN)
			{
				// if HELP key is pressed.
				if (m.WParam != _F1_KEY)
				{
					// Returning false lets every other key reach the control unchanged.
					return false;
				}

				IntPtr HWnd = m.HWnd;

				// Identify the control that raised the event by performing a search for both parent and child controls.
				Control ctrl = Control.FromHandle(HWnd);
				// If the control was not found it must be a child, so search for the child control
				if (ctrl == null)
				{
					// FromChildHandle walks up to the nearest control that has a managed wrapper,
					// covering native child windows.
					ctrl = Control.FromChildHandle(HWnd);
					if (ctrl == null)
					{
						return false;
					}
				}
				if (ctrl != null)
				{
					Debug.WriteLine("HELP::Control::Name=" + ctrl.Name);
				}

				string deviceID ="";
				
				// The order of these tests matters: a grid or tab control is matched before its
				// parent type is considered.
				if (ctrl is GridTableControl)
				{
					// devide ID for grid ctrls are defined at the Panel level
					deviceID = GetDeviceIDFromGridCtrl(ctrl);
					
				}
				else if(ctrl is TabControl)
				{
					deviceID = GetDeviceIDFromTabCtrl(ctrl);
				}
				else if (ctrl.Parent is CommandBar)
				{
					// Locate deviceID from the panel
					deviceID = GetDeviceIDFromPanel(ctrl.Parent);
				}
				else if (ctrl is ReferencedPanelContainer)
				{
					if (ctrl.Controls.Count > 0 && ctrl.Controls[0] is PanelContainer && ctrl.Controls[0].Tag != null)
					{
						// Only the first child is inspected; a null Tag there is skipped.
						deviceID = ctrl.Controls[0].Tag.ToString();
					}
				}
				else if (ctrl.Parent != null && ctrl.Parent is GridTableControl)
				{
					deviceID = GetDeviceIDFromGridCtrl(ctrl);
				}
				else
				{				
					// An unnamed control is skipped in favour of its parent before searching for a
					// tagged container.
					if (string.IsNullOrEmpty(ctrl.Name))
					{
						ctrl = ctrl.Parent;
					}

					// find the first container that has a valid Tag value
					ctrl = GetParent(ctrl);
					// if ctrl is null it means we couldnt find a valid help Tag - try next control (right click)
					if (ctrl == null)
					{
						// Returning false leaves the key to the control, so F1 behaves normally
						// when no help identifier exists.
						return false;
					}

					// check if the Tag is null
					if (ctrl.Tag == null)
					{
						return false;
					}

					// check if Tag value is valid
					if (string.IsNullOrEmpty(ctrl.Tag.ToString()))
					{
						return false;
					}

					deviceID = ctrl.Tag.ToString();

					
				}

				// An empty identifier from any branch lets the message through without showing
				// help.
				if (!string.IsNullOrEmpty(deviceID))
				{
					Debug.WriteLine("HELP::deviceID=" + deviceID);
					// we have a valid deviceID - launch the help
					OnDisplayHelpRequest(deviceID);
					// Returning true consumes the F1 key so the control does not see it.
					return true;
				}
			}

			return false;
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// This control will search recursively for the first parent control
		/// that has a non empty Tag value and returns it.
		/// </summary>
		/// <param name="ctrl"></param>
		/// <returns></returns>
		private Control GetParent(Control ctrl)
		{
			if (ctrl == null)
			{
				return null;
			}

			if ((ctrl.Tag != null) && (!string.IsNullOrEmpty(ctrl.Tag.ToString())))
			{
				return ctrl;
			}
			else
			{
				// Recursion ends at a tagged control or when the top-level parent yields null.
				return GetParent(ctrl.Parent);
			}
		}

		private string GetDeviceIDFromPanel(Control ctrl)
		{
			string deviceID;
			// Walks up until a functional panel or panel container is reached; a chain without one
			// reaches a null parent and throws NullReferenceException.
			if (!(ctrl is GUILibraryInterfaces.FunctionalPanel.FunctionalPanel) && !(ctrl is PanelContainer))
			{
				// get the parent panel to search for its tag
				deviceID = GetDeviceIDFromPanel(ctrl.Parent);
			}
			else
			{
				deviceID = ctrl.Tag != null ? ctrl.Tag.ToString() : "";
			}

			return deviceID;
		}

		private string GetDeviceIDFromTabCtrl(Control ctrl)
		{
			string deviceID;
			TabControl tabCtrl = ctrl as TabControl;
			// With no selected tab SelectedTab is null and this throws.
			if (tabCtrl.SelectedTab.Tag != null)
			{
				deviceID = tabCtrl.SelectedTab.Tag.ToString();
			}
			else
			{
				deviceID = "";
			}

			return deviceID;
		}
		private string GetDeviceIDFromGridCtrl(Control ctrl)
		{
			string deviceID;
			// For grid ctrls, we can always locate the DeviceID through its Panel
			deviceID = GetDeviceIDFromPanel(ctrl);

			return deviceID;
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Raised synchronously inside the message filter, so the handler runs before the key
		/// message is released.
		/// </summary>
		public void OnDisplayHelpRequest(string DeviceID)
		{
			if(DisplayHelpEvents != null)
				DisplayHelpEvents(DeviceID);
		}
		#endregion
	}
}
