using System.Collections.Generic;
using ExtGUILibrary.Common;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace ExtGUILibrary.Panels.TreeViewScreenPanelSettings
{
  #region Class FilterSetting

  /// <summary>
  /// This class has responsability to provide access to any filter setting.
  /// </summary>
  public sealed class FilterSetting
  {
    #region Constructor

    /// <summary>
    /// Values are stored as given, with no null or empty checks.
    /// </summary>
    public FilterSetting(string linkId, string filterAttributeId, string filterValue)
    {
      LinkId = linkId;
      FilterAttributeId = filterAttributeId;
      FilterValue = filterValue;
    }

    #endregion

    #region Properties

    /// <summary>The attribute located in the specialization, that will be compared to the filterValue</summary>
    public string FilterAttributeId { get; private set; }
    /// <summary>The comparaison value between to the filterAttribute</summary>
    public string FilterValue { get; private set; }
    /// <summary>The link key whose filter is different from ""</summary>
    public string LinkId { get; private set; }

    /// <summary>Does the object 'obj' equals to this one?</summary>
    /// <param name="obj">Object to compare to 'this'.</param>
    /// <returns><c>true</c> if the two objects are equal.</returns>
    public override bool Equals(object obj)
    {
      bool bIsObjEqual = false;

      // Two filters are equal when the link id, attribute id and value all match as ordinal
      // strings; two nulls in the same field count as a match. LoadFilterSettings uses this to
      // drop repeated filters for a link.
      if (obj != null && obj is FilterSetting)
      {
        FilterSetting otherFilter = (FilterSetting)obj;
        if (otherFilter.LinkId == LinkId && otherFilter.FilterAttributeId == FilterAttributeId
            && otherFilter.FilterValue == FilterValue)
        {
          bIsObjEqual = true;
        }
      }
      return bIsObjEqual;
    }

    /// <summary>Returns the hash code</summary>
    /// <returns>The hash code</returns>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    #endregion
  }

  #endregion

  #region Class LinkSetting

  /// <summary>
  /// This class has responsability to provide access to any link setting.
  /// </summary>
  public sealed class LinkSetting
  {
    #region Constructor

    /// <summary>
    /// Immutable snapshot of one configured link. Its dictionary key is built in LoadLinksSettings,
    /// not here.
    /// </summary>
    public LinkSetting(string clientOwnId, string linkIdentifier, string tabId,
                       string representationId, string treeViewStructureNodeId, string dataSourceId,
                       IExtendedAttribute dataSourceLabelAttr, string panelId)
    {
      ClientOwnerId = clientOwnId;
      Id = linkIdentifier;
      TabId = tabId;
      RepresentationId = representationId;
      TreeViewStructureNodeId = treeViewStructureNodeId;
      DataSourceId = dataSourceId;
      DataSourceLabelAttr = dataSourceLabelAttr;            
      PanelId = panelId;
    }

    #endregion

    #region Properties

    /// <summary>Identifier of the client that 'owns' the settings.</summary>
    public string ClientOwnerId { get; private set; }
    /// <summary>The link identifier</summary>
    public string Id { get; private set; }
    /// <summary>The tab identifier related to the link</summary>
    public string TabId { get; private set; }
    /// <summary>The representation identifier</summary>
    public string RepresentationId { get; private set; }
    /// <summary>The tree view structure node identifier</summary>
    public string TreeViewStructureNodeId { get; private set; }
    /// <summary>The data source identifier</summary>
    public string DataSourceId { get; private set; }
    /// <summary>The attribute containing the data source label</summary>
    public IExtendedAttribute DataSourceLabelAttr { get; private set; }
    /// <summary>
    /// The identifier of the panel that must be associated to the link.
    /// </summary>
    public string PanelId { get; private set; }

    #endregion
  }

  #endregion

  #region Class RepresentationSetting

  /// <summary>
  /// This class has responsability to provide access to any representation setting.
  /// </summary>
  internal sealed class RepresentationSetting
  {
    #region Constructor

    /// <summary>
    /// Holds the attributes themselves rather than their values, so label and bitmap are read when
    /// they are used.
    /// </summary>
    public RepresentationSetting(string reprIdentifier, IExtendedAttribute labelAttr, IExtendedAttribute bitmapFileNameAttr)
    {
      Id = reprIdentifier;
      LabelAttr = labelAttr;
      BitmapFileNameAttr = bitmapFileNameAttr;
    }

    #endregion

    #region Properties

    /// <summary>The representation identifier</summary>
    public string Id { get; private set; }
    /// <summary>The atttribute holding the representation label.</summary>
    public IExtendedAttribute LabelAttr { get; private set; }
    /// <summary>The atttribute holding the bitmap file name.</summary>
    public IExtendedAttribute BitmapFileNameAttr { get; private set; }

    #endregion
  }

  #endregion

  #region Class StylesSetting

  /// <summary>
  /// This class has responsability to provide access to any styles setting.
  /// </summary>
  internal sealed class StylesSetting
  {
    #region Properties

    /// <summary>
    /// Both dictionaries are returned as live references. LoadTreeViewStyles fills them in place
    /// and replaces an entry when the same id appears again.
    /// </summary>
    public Dictionary<string, StyleDefinitionSetting> DefinitionSettings
    {
      get { return m_styleDefinitionSettings; }
    }
    public Dictionary<string, StyleApplicationSetting> ApplicationSettings
    {
      get { return m_styleApplicationSettings; }
    }

    #endregion

    #region Fields

    /// <summary>
    /// List of the styles of the sub configuration.
    /// The key is the identifier of the style,
    /// and the value holds the style itself.
    /// </summary>
    private readonly Dictionary<string, StyleDefinitionSetting> m_styleDefinitionSettings
      = new Dictionary<string, StyleDefinitionSetting>();

    /// <summary>
    /// List of the styles applications of the sub configuration.
    /// The key is the identifier of the style application,
    /// and the value holds the style application itself.
    /// </summary>
    private readonly Dictionary<string, StyleApplicationSetting> m_styleApplicationSettings
      = new Dictionary<string, StyleApplicationSetting>();

    #endregion
  }

  #endregion

  #region Class TabSetting

  /// <summary>
  /// This class has responsability to provide access to any tab setting.
  /// </summary>
  internal sealed class TabSetting
  {
    #region Constructor

    /// <summary>
    /// Order is a ushort read from the "order" attribute. The background image is empty and
    /// DefaultSelected is false when their attributes are absent.
    /// </summary>
    public TabSetting(string tabIdentifier, ushort tabOrder, IExtendedAttribute tabLabelAttr, IExtendedAttribute tabTooltipAttr, string treeViewBackgroundImage, bool defaultSelected)
    {
      Id = tabIdentifier;
      Order = tabOrder;
      LabelAttr = tabLabelAttr;
      TooltipAttr = tabTooltipAttr;
      TreeViewBackgroundImage = treeViewBackgroundImage;
      DefaultSelected = defaultSelected;
    }

    #endregion

    #region Properties

    /// <summary>The atttribute holding the tab label.</summary>
    public IExtendedAttribute LabelAttr { get; private set; }
    /// <summary>The attribute holding the tab tooltip.</summary>
    public IExtendedAttribute TooltipAttr { get; private set; }
    /// <summary>The tab order.</summary>
    public ushort Order { get; private set; }
    /// <summary>The tab identifier.</summary>
    public string Id { get; private set; }
    /// <summary>The path of the background image.</summary>
    public string TreeViewBackgroundImage { get; private set; }
    /// <summary>Is this tab must be selected by default?</summary>
    public bool DefaultSelected { get; private set; }
    
    #endregion
  }

  #endregion

  #region Class TreeViewScreenPanelSetting

  /// <summary>
  /// This class has responsability to parse the structure model dedicated to a specific client.
  /// It holds then the settings corresponding to the client.
  /// </summary>
  internal sealed class TreeViewScreenPanelSetting
  {
    #region Constants

    /// <summary>Name of the representations configuration</summary>
    private const string _CONFIG_REPRESENTATIONS = "Representations";
    /// <summary>Name of the tabs configuration</summary>
    private const string _CONFIG_TABS = "Tabs";
    /// <summary>Name of the links configuration</summary>
    private const string _CONFIG_LINKS = "Links";
    /// <summary>Name of the filters configuration</summary>
    private const string _CONFIG_FILTERS = "Filters";
    /// <summary>Name of the treeview structure tab links configuration</summary>
    private const string _CONFIG_TREEVIEWSTRUCTURETABLINKS = "TreeViewStructureTabLinks";
    /// <summary>Name of the treeview styles configuration</summary>
    private const string _CONFIG_TREEVIEWSTYLES = "TreeViewStyles";
    /// <summary>Name of the sub configuration holding the styles</summary>
    private const string _SUBCONFIG_STYLES = "Styles";
    /// <summary>Name of the sub configuration holding the styles applications</summary>
    private const string _SUBCONFIG_STYLESAPPLICATIONS = "StylesApplications";
    /// <summary>Separator used to build the sub configuration ids</summary>
    private const string _SUBCONFIGID_SEPARATOR = ".";

    /// <summary>Name of the attribute holding the bitmapFileName string</summary>
    private const string _ATTRIB_BITMAPFILENAME = "bitmapFileName";
    /// <summary>Name of the attribute holding the label</summary>
    private const string _ATTRIB_LABEL = "label";
    /// <summary>Name of the attribute holding the tab identifier</summary>
    private const string _ATTTRIB_TABID = "tabId";
    /// <summary>Name of the attribute holding the link identifier</summary>
    private const string _ATTTRIB_LINKID = "linkId";
    /// <summary>Name of the attribute holding the filter attribute identifier</summary>
    private const string _ATTTRIB_FILTERATTRIBUTEID = "filterAttribute";
    /// <summary>Name of the attribute holding the filter value</summary>
    private const string _ATTTRIB_FILTERVALUE = "filterValue";
    /// <summary>Name of the attribute holding the value identifier</summary>
    private const string _ATTRIB_REPRESENTATIONID = "representationId";
    /// <summary>Name of the attribute holding the tree view structure identifier</summary>
    private const string _ATTRIB_TREEVIEWSTRUCTID = "treeViewStructureId";
    /// <summary>Name of the attribute holding the tree view node identifier</summary>
    private const string _ATTRIB_TREEVIEWSTRUCTNODEID = "treeViewStructureNodeId";
    /// <summary>Name of the attribute holding the data source identifier</summary>
    private const string _ATTRIB_DATASOURCEID = "dataSourceId";
    /// <summary>Name of the attribute holding the data source label</summary>
    private const string _ATTRIB_DATASOURCELABEL = "dataSourceLabel";
    /// <summary>Name of the attribute holding the distant panel identifier</summary>
    private const string _ATTRIB_PANELID = "panelId";

    /// <summary>Exception message telling that the model has no specific configuration</summary>
    private const string _EXCEPTION_MODEL_HAS_NO_CONFIG = "The model has no '%1' configuration!";
    /// <summary>
    /// Exception message telling that the configuration has no specific sub configuration.
    /// </summary>
    private const string _EXCEPTION_CONFIG_HAS_NO_SUBCONFIG = "The configuration '%1' has no '%2' sub-configuration!";
    /// <summary>
    /// Exception message telling that there is no parameter at all
    /// in the specific configuration.
    /// </summary>
    private const string _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM = "The configuration '%1' has no parameter defined!";
    /// <summary>Exception message telling that the configuration has no well formed attribute
    /// with the specified name</summary>
    private const string _EXCEPTION_CONFIG_HAS_NO_WELL_FORMED_ATTRIB = "The configuration '%1' has no well formed '%2' attribute!";

    #endregion

    #region Properties

    /// <summary>
    /// Settings about the tabs.
    /// The dictionary key is the tab identifier.
    /// The dictionary value is the TabSetting instance.
    /// </summary>
    public Dictionary<string, TabSetting> TabsSettings
    {
      get { return m_tabsSettings; }
    }

    /// <summary>
    /// Filters settings corresponding to the client 'owning' this settings.
    /// key = the link identifier.
    /// value = the filter on the attribute
    /// </summary>
    public Dictionary<string, List<FilterSetting>> FilterSettings
    {
      get { return m_filterSettings; }
    }


    /// <summary>
    /// Settings about the links between TreeView entries and tabs
    /// The dictionary key is an internal key built as follow: "representationId + tabId + tree view structure node id".
    /// The dictionary value is the LinkSetting instance.
    /// </summary>
    public Dictionary<string, LinkSetting> LinksSettings
    {
      get { return m_linksSettings; }
    }

    /// <summary>
    /// Styles to be applied by tab.
    /// The dictionary key is the tab identifier.
    /// The dictionary value holds the definitions of the styles and the styles applications for the tab.
    /// </summary>
    public Dictionary<string, StylesSetting> TreeViewStylesSettings
    {
      get { return m_treeViewStyleSettings; }
    }

    /// <summary>
    /// Tab identifier links tree view structure identifier
    /// key = tab identifier
    /// value = tree view structure identifier
    /// </summary>
    public Dictionary<string, string> TreeViewStructureTabLinks
    {
      get { return m_treeViewStructureTabLinks; }
    }

    /// <summary>
    /// Availability of the representations for the tree view items
    /// Key = node identifier (as above ==> could hold multiple links: one per tab: "representationId + tabId + tree view structure node id") 
    /// Value = list of representation names that are available for the node.
    /// </summary>
    public Dictionary<string, IList<string>> NodesRepresentationAvailabilities
    {
      get { return m_nodesRepresentationAvailabilities; }
    }

    /// <summary>
    /// Client identifier corresponding to the settings.
    /// </summary>
    public string ClientOwnerId
    {
      get { return m_clientOwnerId; }
    }

    /// <summary>
    /// Allow access to the representations corresponding to the links.
    /// The key of the dictionary is the representation identifier.
    /// The value of the dictionary is a representation setting instance.
    /// </summary>
    public Dictionary<string, RepresentationSetting> RepresentationsSettings
    {
      get { return m_representationsSettings; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    public TreeViewScreenPanelSetting(string clientOwnId, string rootConfigIdentifier, IModel configurationModel)
    {
      // Nothing is read here; the dictionaries stay empty until LoadConfiguration is called.
      m_clientOwnerId = clientOwnId;
      m_rootConfigId = rootConfigIdentifier;
      m_configModel = configurationModel;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Release the structure tabs links.
    /// </summary>
    public void Release()
    {
      // Filters and tree view styles are not cleared here, so they keep their content after
      // Release.
      m_tabsSettings.Clear();
      RepresentationsSettings.Clear();
      m_linksSettings.Clear();
      m_treeViewStructureTabLinks.Clear();

      // Release internal data
      foreach (IList<string> representations in NodesRepresentationAvailabilities.Values)
      {
        // Each list is emptied before the dictionary is cleared. Callers that still hold a list
        // through NodesRepresentationAvailabilities then see it empty as well.
        representations.Clear();
      }
      NodesRepresentationAvailabilities.Clear();
    }

    /// <summary>
    /// Load data from the model.
    /// </summary>
    public void LoadConfiguration()
    {
      // Each loader reads its own configuration and does not depend on the others.
      // Representations, tabs and links use Dictionary.Add, so calling this twice without Release
      // throws ArgumentException on the first repeated id.
      LoadRepresentationsSettings();
      LoadTabsSettings();
      LoadLinksSettings();
      LoadFilterSettings();
      LoadTreeViewStructureTabLinksSettings();
      LoadTreeViewStyles();
    }

    /// <summary>
    /// Load the links' representations configuration
    /// </summary>
    private void LoadRepresentationsSettings()
    {
      // The root id and the suffix are joined with no separator; for example, root "ClientA" gives
      // "ClientARepresentations".
      string linksConfigId = m_rootConfigId + _CONFIG_REPRESENTATIONS;
      IConfiguration linksConfig = m_configModel.GetConfiguration(linksConfigId);
      // A missing configuration is only written to debug output. The exception object is built for
      // its message and never thrown, so loading continues with no representations.
      if (linksConfig == null)
      {
        ExtGUILibraryException csException = new ExtGUILibraryException(
          "TreeViewScreenPanelSetting::LoadRepresentationsSettings()", _EXCEPTION_MODEL_HAS_NO_CONFIG,
          linksConfigId);
        System.Diagnostics.Debug.WriteLine(csException.Message);
      }
      else
      {
        // Reading the representation links configured for the client
        IList<IParameter> representations = linksConfig.GetParameters();
        if (representations == null)
        {
          ExtGUILibraryException csException = new ExtGUILibraryException(
            "TreeViewScreenPanelSetting::LoadRepresentationsSettings()", _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM,
            linksConfigId);
          System.Diagnostics.Debug.WriteLine(csException.Message);
        }
        else
        {
          // For each representation link, store it in a dedicated structure
          foreach (IParameter representation in representations)
          {
            IExtendedAttribute bitmapFileNameAttr = representation.GetAttribute(_ATTRIB_BITMAPFILENAME);
            IExtendedAttribute labelAttr = representation.GetAttribute(_ATTRIB_LABEL);
            RepresentationSetting setting = new RepresentationSetting(representation.Id, labelAttr, bitmapFileNameAttr);
            // Dictionary.Add throws ArgumentException if two representation parameters share an
            // Id.
            RepresentationsSettings.Add(representation.Id, setting);
          }
        }
      }
    }
    /// <summary>
    /// Load the tabs configuration
    /// </summary>
    private void LoadTabsSettings()
    {
      string tabsConfigId = m_rootConfigId + _CONFIG_TABS;
      IConfiguration tabsConfig = m_configModel.GetConfiguration(tabsConfigId);
      if (tabsConfig == null)
      {
        ExtGUILibraryException csException = new ExtGUILibraryException(
          "TreeViewScreenPanelSetting::LoadTabsSettings()", _EXCEPTION_MODEL_HAS_NO_CONFIG, tabsConfigId);
        System.Diagnostics.Debug.WriteLine(csException.Message);
      }
      else
      {
        // Reading the tabs configured for the client
        IList<IParameter> tabs = tabsConfig.GetParameters();
        if (tabs == null)
        {
          ExtGUILibraryException csException = new ExtGUILibraryException(
            "TreeViewScreenPanelSetting::LoadTabsSettings()", _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM,
            tabsConfigId);
          System.Diagnostics.Debug.WriteLine(csException.Message);
        }
        else
        {
          // For each tab, stores it in a dedicated structure
          foreach (IParameter tab in tabs)
          {
            // The order attribute is required. If it is absent, orderAttr.Value throws
            // NullReferenceException; if it is not a UInt16Attribute, the cast throws
            // InvalidCastException.
            UInt16Attribute orderAttr = (UInt16Attribute)tab.GetAttribute("order");
            IExtendedAttribute labelAttr = tab.GetAttribute(_ATTRIB_LABEL);
            IExtendedAttribute tooltipAttr = tab.GetAttribute("tooltip");
            StringAttribute treeViewBackgroundImageAttr = (StringAttribute)tab.GetAttribute("treeViewBackgroundImage");
            // Optional attributes fall back to an empty path and to not selected.
            string treeViewBackgroundImage = string.Empty;
            if (treeViewBackgroundImageAttr != null)
            {
              treeViewBackgroundImage = treeViewBackgroundImageAttr.Value;
            }
            BooleanAttribute tabSelectedAttr = (BooleanAttribute)tab.GetAttribute("Selected");
            bool defaultSelected = false;
            if (tabSelectedAttr != null)
            {
              defaultSelected = tabSelectedAttr.Value;
            }
            TabSetting setting = new TabSetting(tab.Id, orderAttr.Value, labelAttr, tooltipAttr, treeViewBackgroundImage, defaultSelected);
            // A repeated tab Id throws ArgumentException.
            m_tabsSettings.Add(tab.Id, setting);
          }
        }
      }
    }
    /// <summary>
    /// Load the links configuration
    /// </summary>
    private void LoadLinksSettings()
    {
      string linksConfigId = m_rootConfigId + _CONFIG_LINKS;
      IConfiguration linksConfig = m_configModel.GetConfiguration(linksConfigId);
      if (linksConfig == null)
      {
        ExtGUILibraryException csException = new ExtGUILibraryException(
          "TreeViewScreenPanelSetting::LoadLinksSettings()", _EXCEPTION_MODEL_HAS_NO_CONFIG, linksConfigId);
        System.Diagnostics.Debug.WriteLine(csException.Message);
      }
      else
      {
        // Reading the links configured for the client
        IList<IParameter> links = linksConfig.GetParameters();
        if (links == null)
        {
          ExtGUILibraryException csException = new ExtGUILibraryException(
            "TreeViewScreenPanelSetting::LoadLinksSettings()", _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM,
            linksConfigId);
          System.Diagnostics.Debug.WriteLine(csException.Message);
        }
        else
        {
          // For each link, stores it in a dedicated structure
          foreach (IParameter link in links)
          {
            // All of these except dataSourceLabel are cast to StringAttribute and dereferenced
            // below, so each must be present and of that type. Otherwise the loop stops with an
            // exception.
            StringAttribute tabIdAttr = (StringAttribute)link.GetAttribute(_ATTTRIB_TABID);
            StringAttribute representationIdAttr = (StringAttribute)link.GetAttribute(_ATTRIB_REPRESENTATIONID);
            StringAttribute treeViewStructureNodeIdAttr = (StringAttribute)link.GetAttribute(_ATTRIB_TREEVIEWSTRUCTNODEID);
            StringAttribute dataSourceIdAttr = (StringAttribute)link.GetAttribute(_ATTRIB_DATASOURCEID);
            IExtendedAttribute dataSourceLabelAttr = link.GetAttribute(_ATTRIB_DATASOURCELABEL);
            StringAttribute panelIdAttr = (StringAttribute)link.GetAttribute(_ATTRIB_PANELID);
            // The key joins the three ids with '#'; for example, representation "R1", tab "T2" and
            // node "N3" give "R1#T2#N3".
            string settingId = representationIdAttr.Value + "#"
                               + tabIdAttr.Value + "#" + treeViewStructureNodeIdAttr.Value;

            // The first link with a given key wins. Later links with the same key are ignored and
            // are not counted in the node availabilities either.
            if (!LinksSettings.ContainsKey(settingId))
            {
              LinkSetting setting = new LinkSetting(ClientOwnerId, link.Id, tabIdAttr.Value, representationIdAttr.Value,
                                                    treeViewStructureNodeIdAttr.Value, dataSourceIdAttr.Value, dataSourceLabelAttr,
                                                    panelIdAttr.Value);
              m_linksSettings.Add(settingId, setting);

              // Stores the information about the availability of the representation for the (structure node).
              IList<string> nodeRepresentations = null;
              // One list per structure node is shared across all tabs. A representation linked to
              // the same node on two tabs is therefore added twice.
              if (!NodesRepresentationAvailabilities.ContainsKey(treeViewStructureNodeIdAttr.Value))
              {
                nodeRepresentations = new List<string>();
                NodesRepresentationAvailabilities.Add(treeViewStructureNodeIdAttr.Value, nodeRepresentations);
              }
              else
              {
                nodeRepresentations = NodesRepresentationAvailabilities[treeViewStructureNodeIdAttr.Value];
              }
              nodeRepresentations.Add(representationIdAttr.Value);
            }
          }
        }
      }
    }

    /// <summary>
    /// Load the filters configuration
    /// </summary>
    private void LoadFilterSettings()
    {
      string filtersConfigId = m_rootConfigId + _CONFIG_FILTERS;
      IConfiguration filtersConfig = m_configModel.GetConfiguration(filtersConfigId);
      // Filters are optional; unlike the other sections, a missing Filters configuration is not
      // logged.
      if (filtersConfig != null)
      {
        // Extracting the associations between filters configuration and client
        IList<IParameter> filters = filtersConfig.GetParameters();
        if (filters == null)
        {
          ExtGUILibraryException csException = new ExtGUILibraryException(
            "TreeViewScreenPanelSetting::LoadFilterSettings()", _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM,
            filtersConfigId);
          System.Diagnostics.Debug.WriteLine(csException.Message);
        }
        else
        {
          foreach (IParameter filter in filters)
          {
            StringAttribute linkIdAttr = (StringAttribute)filter.GetAttribute(_ATTTRIB_LINKID);
            StringAttribute filterAttributeIdAttr = (StringAttribute)filter.GetAttribute(_ATTTRIB_FILTERATTRIBUTEID);
            StringAttribute filterValueAttr = (StringAttribute)filter.GetAttribute(_ATTTRIB_FILTERVALUE);

            // For the link identifier, get the list of filters, create the setting and add it to the list
            if (linkIdAttr != null && filterAttributeIdAttr != null && filterValueAttr != null)
            {
              List<FilterSetting> filterSettings = null;
              if (FilterSettings.ContainsKey(linkIdAttr.Value))
              {
                filterSettings = FilterSettings[linkIdAttr.Value];
              }
              else
              {
                filterSettings = new List<FilterSetting>();
              }
              FilterSetting setting = new FilterSetting(linkIdAttr.Value, filterAttributeIdAttr.Value, filterValueAttr.Value);
              // Contains relies on FilterSetting.Equals, so a filter with the same three values is
              // added only once per link.
              if (!filterSettings.Contains(setting))
              {
                filterSettings.Add(setting);
              }

              // Assigning through the indexer stores a newly created list the first time and is a
              // no-op reassignment otherwise.
              FilterSettings[linkIdAttr.Value] = filterSettings;
            }
          }
        }
      }
    }

    /// <summary>
    /// Load the Tree view structure Tab links configuration
    /// </summary>
    private void LoadTreeViewStructureTabLinksSettings()
    {
      string treeViewStructureIdConfigId = m_rootConfigId + _CONFIG_TREEVIEWSTRUCTURETABLINKS;
      IConfiguration treeViewStructureIdLinksConfig = m_configModel.GetConfiguration(treeViewStructureIdConfigId);
      if (treeViewStructureIdLinksConfig == null)
      {
        ExtGUILibraryException csException = new ExtGUILibraryException(
          "TreeViewScreenPanelSetting::LoadTreeViewStructureTabLinksSettings()", _EXCEPTION_MODEL_HAS_NO_CONFIG,
          treeViewStructureIdConfigId);
        System.Diagnostics.Debug.WriteLine(csException.Message);
      }
      else
      {
        // Reading the links configured for the client
        IList<IParameter> treeViewStructIdLinks = treeViewStructureIdLinksConfig.GetParameters();
        if (treeViewStructIdLinks == null)
        {
          ExtGUILibraryException csException = new ExtGUILibraryException(
            "TreeViewScreenPanelSetting::LoadTreeViewStructureTabLinksSettings()", _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM,
            treeViewStructureIdConfigId);
          System.Diagnostics.Debug.WriteLine(csException.Message);
        }
        else
        {
          // For each link, stores it in a dedicated structure
          foreach (IParameter link in treeViewStructIdLinks)
          {
            StringAttribute tabIdAttr = (StringAttribute)link.GetAttribute(_ATTTRIB_TABID);
            StringAttribute treeViewStructureIdAttr = (StringAttribute)link.GetAttribute(_ATTRIB_TREEVIEWSTRUCTID);
            // Only the first mapping per tab is kept; later ones for the same tab are ignored.
            if (!m_treeViewStructureTabLinks.ContainsKey(tabIdAttr.Value))
            {
              m_treeViewStructureTabLinks.Add(tabIdAttr.Value, treeViewStructureIdAttr.Value);
            }
          }
        }
      }
    }

    /// <summary>
    /// Load the tree view styles per tab.
    /// </summary>
    private void LoadTreeViewStyles()
    {
      string treEViewStylesConfigId = m_rootConfigId + _CONFIG_TREEVIEWSTYLES;
      IConfiguration mimicsListConfig = m_configModel.GetConfiguration(treEViewStylesConfigId);
      if (mimicsListConfig == null)
      {
        ExtGUILibraryException csException = new ExtGUILibraryException(
          "TreeViewScreenPanelSetting::LoadTreeViewStyles()", _EXCEPTION_MODEL_HAS_NO_CONFIG,
          treEViewStylesConfigId);
        System.Diagnostics.Debug.WriteLine(csException.Message);
      }
      else
      {
        // Reading the treeview's styles defined for the model
        IList<IConfiguration> subConfigList = mimicsListConfig.GetSubConfigurations();

        // For each treeview's styles, stores it in a dedicated structure
        if (subConfigList != null)
        {
          foreach (IConfiguration treeViewStylesSubConfig in subConfigList)
          {
            // Get the tab
            string key = null;
            IExtendedAttribute tabAttr = treeViewStylesSubConfig.GetAttribute(_ATTTRIB_TABID);
            if (tabAttr != null)
            {
              key = tabAttr.AsString();
            }
            // A sub-configuration with a missing or empty tabId is logged and skipped entirely.
            if (string.IsNullOrEmpty(key))
            {
              ExtGUILibraryException csException = new ExtGUILibraryException(
                "TreeViewScreenPanelSetting::LoadTreeViewStyles()", _EXCEPTION_CONFIG_HAS_NO_WELL_FORMED_ATTRIB,
                treeViewStylesSubConfig.Id,
                _ATTTRIB_TABID);
              System.Diagnostics.Debug.WriteLine(csException.Message);
            }
            else
            {
              // Store by tab:
              // 1 entry in styles and 1 entry in styles applications
              if (!m_treeViewStyleSettings.ContainsKey(key))
              {
                StylesSetting representationSetting = new StylesSetting();
                m_treeViewStyleSettings.Add(key, representationSetting);
              }

              // Access the tab style:
              StylesSetting tabSetting = m_treeViewStyleSettings[key];

              // 1. Get the styles
              IConfiguration stylesConfig = treeViewStylesSubConfig.GetSubConfiguration(
                treeViewStylesSubConfig.Id + _SUBCONFIGID_SEPARATOR + _SUBCONFIG_STYLES);
              if (stylesConfig == null)
              {
                ExtGUILibraryException csException = new ExtGUILibraryException(
                  "TreeViewScreenPanelSetting::LoadTreeViewStyles()", _EXCEPTION_CONFIG_HAS_NO_SUBCONFIG,
                  treeViewStylesSubConfig.Id, _SUBCONFIG_STYLES);
                System.Diagnostics.Debug.WriteLine(csException.Message);
              }
              else
              {
                IList<IParameter> stylesParameters = stylesConfig.GetParameters();
                foreach (IParameter styleParameter in stylesParameters ?? new List<IParameter>())
                {
                  StyleDefinitionSetting styleSetting = new StyleDefinitionSetting(styleParameter);
                  // A later style with the same Id replaces the earlier one, including one from
                  // another sub-configuration of the same tab.
                  if (tabSetting.DefinitionSettings.ContainsKey(styleSetting.Id))
                  {
                    tabSetting.DefinitionSettings.Remove(styleSetting.Id);
                  }
                  tabSetting.DefinitionSettings.Add(styleSetting.Id, styleSetting);
                }
              }

              // 2. Get the styles applications
              IConfiguration stylesApplicationsConfig = treeViewStylesSubConfig.GetSubConfiguration(
                treeViewStylesSubConfig.Id + _SUBCONFIGID_SEPARATOR + _SUBCONFIG_STYLESAPPLICATIONS);
              if (stylesApplicationsConfig == null)
              {
                ExtGUILibraryException csException = new ExtGUILibraryException(
                  "TreeViewScreenPanelSetting::LoadTreeViewStyles()", _EXCEPTION_CONFIG_HAS_NO_SUBCONFIG,
                  treeViewStylesSubConfig.Id, _SUBCONFIG_STYLESAPPLICATIONS);
                System.Diagnostics.Debug.WriteLine(csException.Message);
              }
              else
              {
                IList<IParameter> stylesApplicationsParameters = stylesApplicationsConfig.GetParameters();
                foreach (IParameter stylesApplicationParameter in stylesApplicationsParameters ?? new List<IParameter>())
                {
                  // Definitions are loaded first because each application receives this tab's
                  // definition dictionary. Loading applications before the styles would hand them
                  // an incomplete dictionary.
                  StyleApplicationSetting styleApplicationSetting = new StyleApplicationSetting(
                    stylesApplicationParameter, tabSetting.DefinitionSettings);
                  // A later application with the same Id replaces the earlier one.
                  if (tabSetting.ApplicationSettings.ContainsKey(styleApplicationSetting.Id))
                  {
                    tabSetting.ApplicationSettings.Remove(styleApplicationSetting.Id);
                  }
                  tabSetting.ApplicationSettings.Add(
                    styleApplicationSetting.Id, styleApplicationSetting);
                }
              }
            }
          }
        }
      }
    }

    #endregion

    #region Fields

    /// <summary>
    /// Attribute pointing to the configuration model
    /// </summary>
    private IModel m_configModel = null;

    /// <summary>
    /// List of the representations.
    /// The key of the dictionary is the representation identifier.
    /// The value of the dictionary is a representation setting instance.
    /// </summary>
    private readonly Dictionary<string, RepresentationSetting> m_representationsSettings
      = new Dictionary<string, RepresentationSetting>();

    /// <summary>
    /// Settings about the tabs.
    /// The dictionary key is the tab identifier.
    /// The dictionary value is the TabSetting instance.
    /// </summary>
    private readonly Dictionary<string, TabSetting> m_tabsSettings
      = new Dictionary<string, TabSetting>();

    /// <summary>
    /// Settings about the links between TreeView entries and tabs
    /// The dictionary key is an internal key built as follow: "representationId + tabId + tree view structure node id".
    /// The dictionary value is the LinkSetting instance.
    /// </summary>
    private readonly Dictionary<string, LinkSetting> m_linksSettings = new Dictionary<string, LinkSetting>();

    /// <summary>
    /// Filters settings corresponding to the client 'owning' this settings.
    /// key = the link identifier.
    /// value = the filter on the attribute
    /// </summary>
    private readonly Dictionary<string, List<FilterSetting>> m_filterSettings
      = new Dictionary<string, List<FilterSetting>>();

    /// <summary>
    /// Styles to be applied per tab.
    /// The dictionary key is the tab identifier.
    /// The value holds the set of the styles for the tab.
    /// </summary>
    private readonly Dictionary<string, StylesSetting> m_treeViewStyleSettings
      = new Dictionary<string, StylesSetting>();

    /// <summary>
    /// Tab identifier links tree view structure identifier
    /// key = tab identifier
    /// value = tree view structure identifier
    /// </summary>
    private readonly Dictionary<string, string> m_treeViewStructureTabLinks
      = new Dictionary<string, string>();

    /// <summary>
    /// Availability of the representations for the tree view items
    /// Key = node identifier (as above ==> could hold multiple links: one per tab: "representationId + tabId + tree view structure node id")
    /// Value = list of representation names that are available for the node.
    /// </summary>
    private readonly Dictionary<string, IList<string>> m_nodesRepresentationAvailabilities
      = new Dictionary<string, IList<string>>();

    /// <summary>
    /// Root tag identifier to be used to get access to specific configuration.
    /// </summary>
    private string m_rootConfigId = null;

    /// <summary>
    /// Client identifier corresponding to the settings.
    /// </summary>
    private string m_clientOwnerId = null;
    #endregion
  }

  #endregion
}
