/*
 * Holds scope view layout preferences: setting panel width, default 100, and panel visibility;
 * channel, trigger and settings start shown, capture hidden.
 */
namespace ScopeGUI
{
  public class UserPreference
  {
    public UserPreference()
    {
      SettingPanelWidth = 100;
      ChannelVisible = true;
      TriggerVisible = true;
      SettingsVisible = true;
      CaptureVisible = false;
    }

    public int SettingPanelWidth { get; set; }

    public bool ChannelVisible { get; set; }

    public bool TriggerVisible { get; set; }

    public bool SettingsVisible { get; set; }

    public bool CaptureVisible { get; set; }
  }
}
