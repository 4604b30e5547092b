/*
 * Routes external HMI event messages to the flat grid panel and fetches the grid's settings with a
 * blocking request. Only the first incoming message is examined, and its HmiEvent string picks one
 * panel call: a filter update, a full data reload, or a row added, row deleted or column data
 * changed notification. The base handler then receives the whole message array.
 */
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.DataObjects.FlatGridModel;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using System.Data;

namespace ExtGUILibrary.Panels.FlatGridPanel
{
  public class FlatGridHmiPresenter : HMIPresenter
  {
    #region Constructor

    public FlatGridHmiPresenter(string panelId, PanelContainer panel)
                                                : base(panelId, panel)
    {
      // The as cast leaves _hmiPanel null when the panel is not a FlatGridPanel, so
      // SetMessagesFromExternal expects a FlatGridPanel to be passed.
      _hmiPanel = panel as FlatGridPanel;
    }

    #endregion

    #region HMI Presenter Overriden Methods

    /// <summary>
    /// Left empty, so asynchronous responses are ignored; GetGridSettings uses the synchronous call
    /// instead.
    /// </summary>
    protected override void NotifyAsyncRequestFinish(UiResponseMessage[] responseMessages)
    {
 
    }

    #endregion

    #region HMI Presenter Methods

    /// <summary>
    /// get the grid's settings
    /// </summary>
    public virtual FlatGridSetting GetGridSettings()
    {
      // This empty instance is returned when no response arrives; if one does, the as cast can
      // still yield null when its settings are not a FlatGridSetting.
      FlatGridSetting receivedSettings = new FlatGridSetting();

      UiRequestMessage[] requests = new UiRequestMessage[1]
        {new GetFlatGridSettingsRequest(panelId)};
      UiResponseMessage[] responses = SendRequestsSync(requests);

      if (responses != null && responses.Length > 0)
        receivedSettings = ((GetFlatGridSettingsResponse)responses[0]).FlatGridSettings as FlatGridSetting;

      return receivedSettings;
    }

    public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
    {
      if (eventMessages != null && eventMessages.Length > 0)
      {
        // Messages after index 0 are not examined here.
        HMIEventMessage hmiEventMessage = eventMessages[0] as HMIEventMessage;

        if ( ( hmiEventMessage != null ) && ( hmiEventMessage.HmiEvent == "ValueChange" ) )
        {
          // A ValueChange whose value is not a RowFilter is dropped without any panel call.
          if ( ( hmiEventMessage.Value != null ) && ( hmiEventMessage.Value is RowFilter ) )
          {
            RowFilter gridFilter = hmiEventMessage.Value as RowFilter;

            _hmiPanel.UpdateGridData(gridFilter);
          } 
        }
        else if ( ( hmiEventMessage != null ) && ( hmiEventMessage.HmiEvent == "Reload" ) )
        {
          if ( ( hmiEventMessage.Value != null ) && ( hmiEventMessage.Value is DataTable ) )
          {
            DataTable gridData = hmiEventMessage.Value as DataTable;

            _hmiPanel.ReloadGridData(gridData);
          } 
        }
        else if ( ( hmiEventMessage != null ) && ( hmiEventMessage.HmiEvent == "RowAdded" ) )
        {
          // The value is forwarded unchecked and may be null.
          _hmiPanel.InvokeRowAdded(hmiEventMessage.Value);
        }
        else if ( ( hmiEventMessage != null ) && ( hmiEventMessage.HmiEvent == "RowDeleted" ) )
        {
          _hmiPanel.InvokeRowDeleted(hmiEventMessage.Value);
        }
        else if ( ( hmiEventMessage != null ) && ( hmiEventMessage.HmiEvent == "ColumnDataChanged" ) )
        {
          _hmiPanel.InvokeColumnDataChanged(hmiEventMessage.Value);
        }
      }

      // Runs after the dispatch, whether or not an event matched.
      base.SetMessagesFromExternal(eventMessages);
    }



    #endregion

    #region Fields
    
    private FlatGridPanel _hmiPanel;
    
    #endregion
  }
}
