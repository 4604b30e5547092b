using System;
using System.Windows.Forms;
using AKLoader.Src;
using KernelInterfaces.Architecture;

namespace AKLoader
{
	public partial class AKLoaderFrame
	{
		private const string HMI_MANAGER_TYPE = "HMIManager.Manager.HMIManager, HMIManager";

		private object hmiMessenger;

		/// <summary>
		/// Launch the HMI: show the screen of a function in a new tab
		/// </summary>
		/// <param name="sender">The object that triggered the event</param>
		/// <param name="e">Event parameters</param>
		protected virtual void startHMI_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The screens reach the business side through the UI messenger of the running
				// architecture, answered as [true, messenger].
				object[] uiMessenger = akLoaderTL.ExecuteInternalService("GetUIMessenger");
				if (uiMessenger.Length < 2)
				{
					this.LogMessage("Error", "No UI messenger : GetUIMessenger returned " + string.Join(" ", uiMessenger));
					return;
				}
				hmiMessenger = uiMessenger[1];

				InputBoxResult functionId = InputBox.Show("Put here the id of the function to display :", "Launch HMI");
				if (functionId.ReturnCode != DialogResult.OK)
					return;

				IScreen screen = RetrieveUseOfScreen(functionId.Text);
				if (screen == null)
				{
					this.LogMessage("Error", "No screen for the function " + functionId.Text);
					return;
				}

				ScreenTabPage tabPage = new ScreenTabPage(this, screen, functionId.Text, iHmiManager);
				tabControl1.TabPages.Add(tabPage);
				tabControl1.SelectTab(tabPage);
			}
			catch (Exception ex)
			{
				this.LogMessage("Error", ex.Message);
			}
		}
	}
}
