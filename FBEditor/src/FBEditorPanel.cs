/*
 * Hosts a function-block diagram editor inside a functional panel and turns host requests into
 * editor actions. The host sets named properties through SetPropertyValue, and a switch maps each
 * name to a public command method. Each command moves itself onto the UI thread with BeginInvoke,
 * then works on the diagram, on the FunctionBlockManager that wraps it, or on the docked property,
 * toolbox and hidden-block windows. Load wires the diagram, fills the toolbox from the diagram's
 * shape libraries, and replays requests stored before it ran. Compiling writes each block's code
 * to the lower text box and raises GECompiledevent, which hands the statement list on through the
 * device kernel.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using Silver.UI;
using Zallanex.FunctionBlock.Core;
using GUILibraryInterfaces.FunctionalPanel;
using ArchitectureLayer;
using CommonTools.IO;
using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces.DialogBox;
using TeSysTCustomLogic.LogicFunctions;
using Netron.GraphLib;
using Netron.GraphLib.Configuration;

namespace FBEditor
{
    public class FBEditorPanel : FunctionalPanel
    {
        #region Private Variables
        /// <summary>
        /// Grid window for the selected shape's properties; it is built only in Load, and a
        /// non-null value there marks the panel as already loaded.
        /// </summary>
        private PropertyWindow propWindow = null;
        private ToolWindow toolWindow = null;
        /// <summary>
        /// Docked window listing hidden-block shapes; the handlers below show it while its tab has
        /// items and hide it when the tab is empty.
        /// </summary>
        private ToolWindow HiddenBlockWindow = null;
        /// <summary>
        /// Only tab of HiddenBlockWindow; each item's Object is the diagram shape itself, which
        /// OnHiddencontrolRemoved matches by reference.
        /// </summary>
        private ToolBoxTabTeSys HiddentoolTab;
        /// <summary>
        /// Set true once a save goes through, and back to false by New and Open.
        /// </summary>
        bool m_gefsaved = false;
        /// <summary>
        /// Path of the current diagram file; an empty or blank value makes GEFSaveasFile ask the
        /// user for a path.
        /// </summary>
        private string strFileName = string.Empty;
        /// <summary>
        /// Maps a shape category name to its toolbox tab, so that every shape of one category lands
        /// on a single tab; 5 is only the starting capacity.
        /// </summary>
        private System.Collections.Hashtable hash = new System.Collections.Hashtable(5);
        private ContextMenu textMenu = new ContextMenu();
        private ContextMenu HiddenMenu = new ContextMenu();
        /// <summary>
        /// Set by RegisterToEvents when a compile is requested; the compiled-event handler reaches
        /// the kernel through it.
        /// </summary>
        private IDeviceBrick deviceBrick;

        /// <summary>
        /// Thumbnails for the toolbox; an item's image index is its position here, so each
        /// thumbnail must be appended before its item is built.
        /// </summary>
        private ImageList imgLargeList = new ImageList();
        /// <summary>
        /// 64x64 thumbnails for hidden-block items; images are only ever appended, so indexes keep
        /// growing across clears.
        /// </summary>
        private ImageList imgHiddenList = new ImageList();
        private ImageList imgSmallList = new ImageList();

        /// <summary>
        /// Static, so every panel instance shares the manager made by the most recent constructor,
        /// and the static GetResource depends on it.
        /// </summary>
        private static IFilesManager filesManager;
        /// <summary>
        /// Element path handed to ElementsProvider to find the system device in
        /// curInstOfFBEditor_GECompiledevent.
        /// </summary>
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panel1;
        private DockHolder dockHolder1;
        private System.Windows.Forms.Splitter splitter2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Splitter splitter3;
        /// <summary>
        /// Same object as functionBlockDiagram1, but only from Load onward; while it is null,
        /// SetPropertyValue stores requests instead of running them.
        /// </summary>
        private Zallanex.FunctionBlock.Core.FunctionBlockDiagram graphControl1;
        private Zallanex.FunctionBlock.Core.FunctionBlockDiagram functionBlockDiagram1;
        /// <summary>
        /// Created over the diagram in Load; handles file open/save, wire and block renumbering,
        /// connection labels and block parsing.
        /// </summary>
        private FunctionBlockManager fbManager;

        /// <summary>
        /// Raised at the end of CompileToStructuredText with every generated statement.
        /// </summary>
        public event GECompileddelegate GECompiledevent;

        #endregion Private Variables

        #region Button Constants

        /// <summary>
        /// Property names the host passes to SetPropertyValue; each maps to one command method, and
        /// the switch compares them exactly and case-sensitively.
        /// </summary>
        private const string NEW_FILE = "NewFile";
        private const string OPEN_FILE = "OpenFile";
        private const string SAVE_FILE = "SaveFile";
        private const string COMPILE_TO_ST = "CompileToST";
        private const string COPY_FB = "CopyFB";
        private const string CUT_FB = "CutFB";
        private const string PASTE_FB = "PasteFB";
        private const string DELETE_FB = "DeleteFB";
        private const string SELECTALL_FB = "SelectAllFB";
        private const string UNSELECT_FB = "UnselectFB";
        private const string SHOW_GRID_LINES = "ShowGridLines";
        private const string HIDE_GRID_LINES = "HideGridLines";
        private const string PROPERTY_WINDOW = "PropertyWindow";
        private const string TOOLBOX_FB = "ToolBoxFB";
        private const string ZOOMOUT_FB = "ZoomOutFB";
        private const string ZOOMIN_FB = "ZoomInFB";
        private const string ZOOM_50PER = "Zoom50";
        private const string ZOOM_75PER = "Zoom75";
        private const string ZOOM_100PER = "Zoom100";
        private const string ZOOM_150PER = "Zoom150";
        private const string ZOOM_200PER = "Zoom200";
        private const string ZOOM_400PER = "Zoom400";
        private const string RENUMBER_LINKS = "ReNumberLinks";
        private const string SHOW_ALL_LINKS = "ShowAllLinks";
        private const string HIDE_ALL_LINKS = "HideAllLinks";
        private const string RENUMBER_FBs = "ReNumberFBs";

        #endregion Button Constants


        #region "Loading and initzializing the panel"

        /// <summary>
        /// Only builds the child controls; all diagram setup waits for the Load event that
        /// InitializeComponent hooks up. Each new panel also replaces the shared static
        /// filesManager.
        /// </summary>
        public FBEditorPanel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Initialization
            filesManager = new FilesManager("TeSysT");
        }

        /// <summary>
        /// Sets size and colour depth on the three image lists; Load calls it before
        /// CreateToolWindow and the hidden handlers append any image.
        /// </summary>
        private void LoadImages()
        {
            System.Reflection.Assembly thisExe;
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            thisExe.GetManifestResourceNames();

            imgLargeList.ImageSize = new System.Drawing.Size(32, 32);
            imgSmallList.ImageSize = new System.Drawing.Size(16, 16);

            imgLargeList.ColorDepth = (ColorDepth.Depth32Bit);
            imgSmallList.ColorDepth = (ColorDepth.Depth32Bit);

            imgHiddenList.ImageSize = new System.Drawing.Size(64, 64);
            imgHiddenList.ColorDepth = (ColorDepth.Depth32Bit);
        }

        /// <summary>
        /// Runs once the control is created: it configures the diagram, subscribes to its events,
        /// builds the context menus and docked windows, and finally replays stored requests. The
        /// early return keeps a second Load from creating duplicate windows and duplicate event
        /// subscriptions.
        /// </summary>
        private void FBEditor_Load(object sender, System.EventArgs e)
        {
            if (propWindow != null || toolWindow != null)
            {
                return;
            }

            strFileName = string.Empty;
            m_gefsaved = false;

            LoadImages();

            // From this assignment on, graphControl1 is non-null, so SetPropertyValue dispatches
            // commands instead of storing them.
            this.graphControl1 = this.functionBlockDiagram1;
            this.graphControl1.EnableToolTip = true;
            this.graphControl1.EnableContextMenu = true;

            // These settings override the designer values: grid off, context menu on, and a
            // different default connection path.
            this.graphControl1.ShowGrid = false;
            this.graphControl1.BackgroundType = CanvasBackgroundType.Solid;
            this.graphControl1.DefaultConnectionPath = "FunctionBlockConnection";
            this.graphControl1.RestrictToCanvas = true;

            this.graphControl1.OnShapeAdded += new Netron.GraphLib.ShapeInfo(graphControl1_OnShapeAdded);
            this.graphControl1.OnShowProperties += new Netron.GraphLib.PropertiesInfo(graphControl1_OnShowProperties);
            this.graphControl1.OnHiddencontrolAdded += new Netron.GraphLib.HiddedcontrolAdded(graphControl1_OnHiddencontrolAdded);
            this.graphControl1.OnHiddencontrolRemoved += new Netron.GraphLib.HiddedcontrolRemoved(graphControl1_OnHiddencontrolRemoved);

            // Must follow the graphControl1 assignment, because the manager wraps that diagram.
            fbManager = new FunctionBlockManager(graphControl1);

            // The output box's menu ends up as Clear, a separator, then Copy.
            MenuItem newMenuItem = new MenuItem("&Clear");
            newMenuItem.Click += new EventHandler(m_Click);

            textMenu.MenuItems.Add(newMenuItem);

            // The hidden-block window's single menu item acts on whichever hidden item is selected
            // (see m_HideShowClick).
            newMenuItem = new MenuItem("Hide/Show");
            newMenuItem.Click += new EventHandler(m_HideShowClick);
            HiddenMenu.MenuItems.Add(newMenuItem);


            MenuItem sep1 = new MenuItem("-");
            textMenu.MenuItems.Add(sep1);
            newMenuItem = new MenuItem("&Copy");
            // Add the event handler.
            newMenuItem.Click += new EventHandler(this.menuCopy_Click);
            textMenu.MenuItems.Add(newMenuItem);

            this.richTextBox1.ContextMenu = textMenu;

            // Edits made in this grid come back through InformationGrid_PropertyValueChanged,
            // which repaints the diagram.
            this.propWindow = new PropertyWindow(dockHolder1.Docker);
            this.propWindow.InformationGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(InformationGrid_PropertyValueChanged);
            this.toolWindow = new ToolWindow(dockHolder1.Docker);
            CreateToolWindow(this.toolWindow.ToolBox);
            this.propWindow.Display(true);
            this.toolWindow.Display(true);

            // Hidden blocks Windows
            this.HiddenBlockWindow = new ToolWindow(dockHolder1.Docker);
            HiddenBlockWindow.Text = "Hidden Blocks";
            this.HiddenBlockWindow.ContextMenu = HiddenMenu;

            HiddentoolTab = new ToolBoxTabTeSys("Hidden", -1);
            HiddentoolTab.View = ViewMode.SmallIcon;
            HiddentoolTab.ShowOnlyOneItemPerRow = true;

            HiddenBlockWindow.ToolBox.LargeImageList = imgHiddenList;
            HiddenBlockWindow.ToolBox.LargeItemSize = new System.Drawing.Size(64, 64);
            HiddenBlockWindow.ToolBox.AddTab(HiddentoolTab);

            // What was set before the diagram was made (a request sent while the editor was closed) runs now.
            foreach (var property in new System.Collections.Generic.Dictionary<string, object>(GetPropertiesValues()))
            {
                SetPropertyValue(property.Key, property.Value);
            }
        }

        /// <summary>
        /// Loads FBEditor.dll from the manager's bin folder and opens the embedded resource
        /// "FBEditor.Resources." plus the name. Any exception, for instance a missing file, gives
        /// null; a resource name that is not found also gives null from GetManifestResourceStream.
        /// </summary>
        public static Stream GetResource(string resourceName)
        {
            Stream stream = null;
            try
            {
                stream = System.Reflection.Assembly.LoadFrom(filesManager.BinFolderAbsolutePath.ToString() + "FBEditor.dll").GetManifestResourceStream("FBEditor.Resources." + resourceName);
            }
            catch (Exception)
            {
                stream = null;
            }
            return stream;
        }

        /// <summary>
        /// Gets the image from the given resouce
        /// </summary>
        /// <param name="resouceName"> Name of the resource</param>
        /// <returns>The Image</returns>
        public static Image GetImage(string resouceName)
        {
            Image img = null;

            try
            {
                img = System.Drawing.Image.FromStream(GetResource(resouceName));
            }
            catch (Exception)
            {
                img = null;
            }

            return img;
        }

        /// <summary>
        /// Rebuilds the toolbox from every shape summary in the diagram's libraries. For each
        /// summary it makes an instance, skips comment, hide/unhide and three named logic types,
        /// appends the thumbnail, finds or creates the tab for the category through hash, then adds
        /// an item pointing at that thumbnail. For example, the first shape of a category creates
        /// its tab, and the next shape of the same category is added to that same tab.
        /// </summary>
        private Silver.UI.ToolBoxTeSys CreateToolWindow(Silver.UI.ToolBoxTeSys toolBoxNew)
        {
            Image img = GetImage("Large.bmp");

            toolBoxNew.LargeImageList = imgLargeList;
            toolBoxNew.LargeItemSize = new System.Drawing.Size(32, 32);
            toolBoxNew.SmallItemSize = new System.Drawing.Size(24, 24);
            toolBoxNew.SmallImageList = imgSmallList;

            Point tabLocation = this.Location;


            // now add all blocks by their category
            // to do this, first clear all tabs
            toolBoxNew.DeleteAllTabs(false);
            foreach (GraphObjectsLibrary lib in this.graphControl1.Libraries)
            {
                foreach (ShapeSummary sum in lib.ShapeSummaries)
                {

                    Shape shape = this.graphControl1.GetShapeInstance(sum.Key);

                    if (shape == null)
                        continue;

                    if (shape is FunctionBlockComments)
                        continue;

                    if (shape is FunctionBlockHideUnHide)
                        continue;

                    string shapeTypeName = shape.GetType().Name.ToLower();
                    // The type name is lowercased first, so the comparison ignores case.
                    if (shapeTypeName == "logicnandfb" || shapeTypeName == "logicnorfb" || shapeTypeName == "logicxorfb")
                        continue;

                    if (shape != null)
                        imgLargeList.Images.Add(shape.GetThumbnail());

                    ToolBoxTabTeSys tab = null;

                    if (hash.Contains(sum.ShapeCategory))
                        tab = (ToolBoxTabTeSys)hash[sum.ShapeCategory];
                    else
                    {
                        tab = new ToolBoxTabTeSys(sum.ShapeCategory, -1);
                        tab.View = ViewMode.SmallIcon;
                        toolBoxNew.AddTab(tab);
                        hash[sum.ShapeCategory] = tab;

                    }

                    // create an item and add it to the old tab
                    ToolBoxItem item = new ToolBoxItem(sum.Name, imgLargeList.Images.Count - 1, true);

                    item.Object = sum;
                    item.LargeImageIndex = imgLargeList.Images.Count - 1;
                    tab.AddItem(item);
                }
            }

            // Tab indexes are zero-based, so this selects the second tab created.
            toolBoxNew.SelectedTabIndex = 1;

            return toolBoxNew;
        }

        #region "Shape Added, Double Clicked, Properties Changed handler functions"

        /// <summary>
        /// A freshly added shape is shown in the property grid right away.
        /// </summary>
        private void graphControl1_OnShapeAdded(object sender, Netron.GraphLib.Shape shape)
        {
            this.propWindow.InformationGrid.SelectedObject = shape.Properties;
        }

        /// <summary>
        /// Several selected shapes are shown together, and the property window is redisplayed in
        /// case the user closed it.
        /// </summary>
        private void graphControl1_OnShowProperties(object sender, Object[] props)
        {
            this.propWindow.InformationGrid.SelectedObjects = props;
            this.propWindow.Display(true);
        }

        /// <summary>
        /// When a grid item labelled Text is set to an empty string and its parent holds exactly
        /// four items, the diagram's current selection is deleted. The diagram is repainted after
        /// every change, so edits become visible at once.
        /// </summary>
        private void InformationGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            if(e.ChangedItem.Label == "Text" && e.ChangedItem.Value.ToString() == "" && e.ChangedItem.Parent.GridItems.Count == 4)
            {
                this.graphControl1.Delete();
            }
            this.graphControl1.Invalidate();
        }
        #endregion "Shape Added, Double Clicked, Properties Changed handler functions"

        #endregion "Loading and initzializing the panel"

        #region handlers
        private void m_Click(object sender, System.EventArgs e)
        {
            this.richTextBox1.Clear();
        }

        /// <summary>
        /// Adds one hidden-tab item for each FunctionBlockHideUnHide shape on the diagram, then
        /// shows the window only if at least one was found. It does not empty the tab first, so
        /// OpenGraphicFile calls ClearHiddenToolbox before it.
        /// </summary>
        private void updateHiddenToolbox()
        {
            bool Toadd = false;
            if (this.graphControl1.Shapes != null)
                foreach (Shape shape in this.graphControl1.Shapes)
                {
                    if (shape is FunctionBlockHideUnHide)
                    {
                        Toadd = true;
                        imgHiddenList.Images.Add(shape.GetThumbnail());
                        ToolBoxItem item1 = new ToolBoxItem(shape.HiddenBlockName, imgHiddenList.Images.Count - 1, true);

                        item1.MouseDown = true;
                        item1.Object = shape;
                        item1.LargeImageIndex = imgHiddenList.Images.Count - 1;
                        HiddentoolTab.AddItem(item1);
                    }
                }
            if (Toadd)
                HiddenBlockWindow.Display(true);
            else
                HiddenBlockWindow.Display(false);
        }


        /// <summary>
        /// Hands the selected item's shape to the diagram's HiddenControl; with no selection it
        /// does nothing.
        /// </summary>
        private void m_HideShowClick(object sender, System.EventArgs e)
        {
            if (HiddentoolTab.SelectedItem != null) this.graphControl1.HiddenControl = HiddentoolTab.SelectedItem.Object;
        }

        /// <summary>
        /// Empties the tab and hides the window; imgHiddenList is left as it is, so later
        /// thumbnails get higher indexes.
        /// </summary>
        private void ClearHiddenToolbox()
        {
            HiddentoolTab.DeleteAllItems();
            HiddenBlockWindow.Display(false);
        }

        #region HiddenBlocksEvents
        /// <summary>
        /// Raised by the diagram with the shape as sender. Only a shape whose full type name is the
        /// hide/unhide type gets an item, and LargeImageIndex is set after the thumbnail is
        /// appended so that it points at that thumbnail. The window is then shown if the tab holds
        /// any item.
        /// </summary>
        private void graphControl1_OnHiddencontrolAdded(object sender)
        {
            Netron.GraphLib.Shape shape = (Netron.GraphLib.Shape)sender;
            if (shape.GetType().FullName == "Zallanex.FunctionBlock.Core.FunctionBlockHideUnHide")
            {

                ToolBoxItem item = new ToolBoxItem(shape.HiddenBlockName, imgHiddenList.Images.Count - 1, true);
                item.MouseDown = true;
                imgHiddenList.Images.Add(shape.GetThumbnail());
                item.Object = shape;
                item.LargeImageIndex = imgHiddenList.Images.Count - 1;
                HiddentoolTab.AddItem(item);
            }


            if (HiddentoolTab.ItemCount > 0) HiddenBlockWindow.Display(true);
            HiddenBlockWindow.Refresh();
        }

        /// <summary>
        /// Finds the tab item whose Object is the same reference as the removed shape and deletes
        /// it. When the tab is left empty, the window is hidden and focus goes back to the main
        /// toolbox.
        /// </summary>
        private void graphControl1_OnHiddencontrolRemoved(object sender)
        {
            for (int p = 0; p < HiddentoolTab.ItemCount; p++)
                if (sender == HiddentoolTab[p].Object)
                {
                    if (HiddentoolTab.Contains(HiddentoolTab[p]))
                    {
                        HiddentoolTab.DeleteItem(p);
                    }
                }

            if (HiddentoolTab.ItemCount == 0)
            {
                HiddenBlockWindow.Display(false);
                this.toolWindow.ToolBox.Select();
            }
            else
            {
                HiddenBlockWindow.Display(true);
            }

            HiddenBlockWindow.Refresh();
        }
        #endregion HiddenBlocksEvents

        #region "Clip board menu handler function"
        /// <summary>
        /// Copies the selected compile output to the clipboard.
        /// </summary>
        private void menuCopy_Click(object sender, System.EventArgs e)
        {
            this.richTextBox1.Copy();
        }
        #endregion "Clip board menu handler function"

        #endregion "handlers"

        #region New FBEditor Toolbar Functional API
        /// <summary>
        /// Called from a thread other than the UI thread, it queues itself on the UI thread with
        /// BeginInvoke and returns at once, so the caller neither waits nor sees a result. The
        /// other public commands follow the same pattern.
        /// </summary>
        public void RenumberLinks()
        {

            if (this.InvokeRequired)
            {
                RenumberLinksDelegate del = new RenumberLinksDelegate(RenumberLinks);

                this.BeginInvoke(del);

                return;
            }

            this.fbManager.RenumberWires();
        }

        /// <summary>
        /// Shows the labels on all connections, through the same UI-thread hand-off as
        /// RenumberLinks.
        /// </summary>
        public void ShowAllLinks()
        {

            if (this.InvokeRequired)
            {
                ShowAllLinksDelegate del = new ShowAllLinksDelegate(ShowAllLinks);
                this.BeginInvoke(del);
                return;
            }
            this.fbManager.ShowAllConnectionLabels();
        }

        /// <summary>
        /// Hides the labels on all connections, through the same UI-thread hand-off.
        /// </summary>
        public void HideAllLinks()
        {
            if (this.InvokeRequired)
            {
                HideAllLinksDelegate del = new HideAllLinksDelegate(HideAllLinks);
                this.BeginInvoke(del);
                return;
            }
            this.fbManager.HideAllConnectionLabels();
        }

        /// <summary>
        /// Renumbers the blocks on the diagram through fbManager.
        /// </summary>
        public void RenumberFunctionBlocks()
        {
            if (this.InvokeRequired)
            {
                RenumberFunctionBlocksDelegate del = new RenumberFunctionBlocksDelegate(RenumberFunctionBlocks);
                this.BeginInvoke(del);
                return;
            }
            this.fbManager.RenumberFunctionBlocks();
        }

        /// <summary>
        /// With no current path it asks for one; a cancelled dialog changes nothing, while a chosen
        /// path is saved, becomes the current file and marks the diagram clean. With a current path
        /// it saves only if that file already exists, and shows a message box otherwise.
        /// </summary>
        private void GEFSaveasFile(SystemDeviceBrick systemDevice)
        {
            if (strFileName.Trim().Length == 0)
            {
                string strfilename = DisplayFileDialog(systemDevice, "SaveFileDialog");

                if (!string.IsNullOrEmpty(strfilename))
                {
                    // Save file 
                    fbManager.SaveAsFile(strfilename);
                    // set file
                    strFileName = strfilename;
                    m_gefsaved = true;
                    this.graphControl1.Dirty = false;
                }
            }
            else
            {
                if (System.IO.File.Exists(strFileName))
                {
                    m_gefsaved = true;
                    fbManager.SaveAsFile(strFileName);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Invalid file path");
                }
            }
        }

        /// <summary>
        /// The device is packed into an argument array, so the queued call receives the same
        /// SystemDeviceBrick.
        /// </summary>
        public void SaveGraphicFileAs(SystemDeviceBrick systemDevice)
        {

            if (this.InvokeRequired)
            {
                SaveGraphicFileAsDelegate del = new SaveGraphicFileAsDelegate(SaveGraphicFileAs);
                this.BeginInvoke(del, new object[] { systemDevice });
                return;
            }

            strFileName = string.Empty; // To make all files containing FB diagram save only at new locations;

            GEFSaveasFile(systemDevice);
        }

        /// <summary>
        /// Asks for a file and returns quietly on cancel. Otherwise wire numbering is reset, the
        /// file is loaded, the output is cleared, the diagram is marked clean, and the hidden
        /// toolbox is rebuilt from the loaded shapes; the clear must come before
        /// updateHiddenToolbox, which only appends.
        /// </summary>
        public void OpenGraphicFile(SystemDeviceBrick systemDevice)
        {

            if (this.InvokeRequired)
            {
                OpenGraphicFileDelegate del = new OpenGraphicFileDelegate(OpenGraphicFile);
                this.BeginInvoke(del, new object[] { systemDevice });
                return;
            }

            string fileName = this.DisplayFileDialog(systemDevice, "OpenFileDialog");

            if (!string.IsNullOrEmpty(fileName))
            {
                this.fbManager.ResetwireNumbers();
                this.fbManager.OpenFile(fileName);
                this.richTextBox1.Clear();
                m_gefsaved = false;
                this.graphControl1.Dirty = false;
                ClearHiddenToolbox();
                updateHiddenToolbox();
            }
        }


        /// <summary>
        /// Has the host's function manager show the dialog named by dialogBoxName, starting on the
        /// Desktop and filtered to *.Gef. results[0] holds the dialog result as an int, and
        /// results[1] the settings carrying SelectedFile. Null results or any other answer give an
        /// empty string, which callers treat as cancel.
        /// </summary>
        private string DisplayFileDialog(SystemDeviceBrick systemDevice, string dialogBoxName)
        {

            object[] results = systemDevice.FunctionManager.DisplayFileDialogBox(new FileDialogSettings(
                dialogBoxName,
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop),
                string.Empty,
                "GE Files (*.Gef)|*.Gef",
                false));

            string fileName = string.Empty;
            if (results != null && (int)results[0] == (int)DialogBoxResult.YesOrOK)
            {
                fileName = ((FileDialogSettings)results[1]).SelectedFile;
            }

            return fileName;
        }

        /// <summary>
        /// Clears the output, makes an empty diagram and resets wire numbering. Dirty is set true,
        /// so a new diagram counts as unsaved, and the hidden toolbox is emptied. Any exception is
        /// shown in a message box and stops the remaining steps.
        /// </summary>
        public void NewGraphicFile()
        {

            if (this.InvokeRequired)
            {
                NewGraphicFileDelegate del = new NewGraphicFileDelegate(NewGraphicFile);

                this.BeginInvoke(del);

                return;
            }

            try
            {
                this.richTextBox1.Text = string.Empty;
                m_gefsaved = false;

                this.graphControl1.CreateNewFunctionalBlockDiagram();
                this.fbManager.ResetwireNumbers();
                this.graphControl1.Dirty = true;
                ClearHiddenToolbox();
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        /// <summary>
        /// Goes through the blocks fbManager parses and turns each LogicPrimitive into a
        /// LogicStatement, writing each one to the output box. For example, a block numbered B1
        /// with two primitives writes "code1\t\t//B1" and then "code2" on its own line. A block
        /// whose GetCode returns null adds nothing.
        /// </summary>
        public void CompileToStructuredText()
        {

            if (this.InvokeRequired)
            {
                CompileToStructuredTextDelegate del = new CompileToStructuredTextDelegate(CompileToStructuredText);

                this.BeginInvoke(del);

                return;
            }
            FunctionBlockUIBase[] blocks = this.fbManager.GetParsedBlocks();
            LogicPrimitiveList primitives = new LogicPrimitiveList();
            LogicStatementList statements = new LogicStatementList();
            richTextBox1.Clear();
            foreach (FunctionBlockUIBase block in blocks)
            {
                bool assigned = false;
                LogicPrimitiveList prims = block.GetCode();

                if (prims != null)
                {
                    primitives.AddRange(prims);

                    foreach (LogicPrimitive primitive in prims)
                    {
                        LogicStatement statement = new LogicStatement(primitive.ToString());

                        if (!(assigned))
                        {
                            // Only a block's first statement carries its block number, so each
                            // block is labelled once in the output.
                            statement.CommentSection = block.BlockNumber;
                            assigned = true;
                        }

                        statements.Add(statement);

                        // A comment section that is empty after trimming gives a bare code line;
                        // otherwise the comment is appended after two tabs and //.
                        if (string.Compare(statement.CommentSection.Trim(), "") == 0)
                            richTextBox1.AppendText(statement.CodeSection + "\n");
                        else
                            richTextBox1.AppendText(statement.CodeSection + "\t\t//" + statement.CommentSection + "\n");
                    }
                }
            }
            // Raised with all statements only after the output has been written; with no
            // subscriber nothing else happens.
            if (GECompiledevent != null)
            {
                GECompiledevent(statements);
            }
        }
        #endregion

        #region Edit New Methods

        /// <summary>
        /// Copies the diagram selection; any failure is reported in a message box instead of being
        /// thrown to the caller.
        /// </summary>
        public void Copy()
        {

            if (this.InvokeRequired)
            {
                CopyDelegate del = new CopyDelegate(Copy);
                this.BeginInvoke(del);
                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Copy();
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        /// <summary>
        /// Cuts the diagram selection, with the same error handling as Copy.
        /// </summary>
        public void Cut()
        {

            if (this.InvokeRequired)
            {
                CutDelegate del = new CutDelegate(Cut);
                this.BeginInvoke(del);
                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Cut();
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        /// <summary>
        /// Pastes into the diagram, with the same error handling as Copy.
        /// </summary>
        public void Paste()
        {
            if (this.InvokeRequired)
            {
                PasteDelegate del = new PasteDelegate(Paste);
                this.BeginInvoke(del);
                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Paste();
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        /// <summary>
        /// Selects every shape on the diagram.
        /// </summary>
        public void SelectAll()
        {
            if (this.InvokeRequired)
            {
                SelectAllDelegate del = new SelectAllDelegate(SelectAll);
                this.BeginInvoke(del);
                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.SelectAll(true);
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }
        #endregion

        /// <summary>
        /// Before Load, every value is only stored by the base class. After Load, a known name runs
        /// its command and is then removed from the GUI manager's stored requests, while an unknown
        /// name goes to the base class and is not removed. A command called off the UI thread is
        /// only queued, so the removal happens before that command runs.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // Until Load has made the diagram, a property is only kept: Load runs it.
            if (this.graphControl1 == null)
            {
                base.SetPropertyValue(propertyName, propertyValue);
                return;
            }

            switch (propertyName)
            {
                case NEW_FILE:
                    NewGraphicFile();
                    break;
                case OPEN_FILE:
                    // "as" turns a value of any other type into null, and that null reaches
                    // DisplayFileDialog.
                    OpenGraphicFile(propertyValue as SystemDeviceBrick);
                    break;
                case SAVE_FILE:
                    SaveGraphicFileAs(propertyValue as SystemDeviceBrick);
                    break;
                case COMPILE_TO_ST:
                    // The handler is registered before compiling, so the event raised at the end
                    // of CompileToStructuredText already has a subscriber.
                    RegisterToEvents(propertyValue as IDeviceBrick);
                    CompileToStructuredText();
                    break;
                case COPY_FB:
                    Copy();
                    break;
                case CUT_FB:
                    Cut();
                    break;
                case PASTE_FB:
                    Paste();
                    break;
                case DELETE_FB:
                    Delete();
                    break;
                case SELECTALL_FB:
                    SelectAll();
                    break;
                case UNSELECT_FB:
                    UnSelect();
                    break;
                case SHOW_GRID_LINES:
                    ShowGrid();
                    break;
                case HIDE_GRID_LINES:
                    HideGrid();
                    break;
                case PROPERTY_WINDOW:
                    ShowPropertyWindow();
                    break;
                case TOOLBOX_FB:
                    DisplayToolWindow();
                    break;
                case ZOOMOUT_FB:
                    ZoomOut();
                    break;
                case ZOOMIN_FB:
                    ZoomIn();
                    break;
                case ZOOM_50PER:
                    ZoomFiftyPerc();
                    break;
                case ZOOM_75PER:
                    ZoomSeventyFive();
                    break;
                case ZOOM_100PER:
                    ZoomHundredPerc();
                    break;
                case ZOOM_150PER:
                    ZoomHundredFifty();
                    break;
                case ZOOM_200PER:
                    ZoomTwoHundred();
                    break;
                case ZOOM_400PER:
                    ZoomFourHundred();
                    break;
                case RENUMBER_LINKS:
                    RenumberLinks();
                    break;
                case SHOW_ALL_LINKS:
                    ShowAllLinks();
                    break;
                case HIDE_ALL_LINKS:
                    HideAllLinks();
                    break;
                case RENUMBER_FBs:
                    RenumberFunctionBlocks();
                    break;
                default:
                    base.SetPropertyValue(propertyName, propertyValue);
                    return;
            }
            // The GUI manager keeps what is set on the panel and hands it to each editor opened later: a request,
            // once run, is taken out, so that no later editor runs it again.
            (GetPropertyValue(GUI_MANAGER_PROPERTY) as GUIManager.Architecture.IGUIManagerPort)?.GetPanelData("FBEditorPanel")?.Presenter?.GetFunctionnalProperties()?.Remove(propertyName);
        }
        /// <summary>
        /// Removing before adding leaves exactly one subscription however many times compile is
        /// requested, because removing a delegate that was never added does nothing. The latest
        /// device brick replaces the earlier one.
        /// </summary>
        private void RegisterToEvents(IDeviceBrick deviceBrick)
        {
            this.deviceBrick = deviceBrick;
            this.GECompiledevent -= new GECompileddelegate(curInstOfFBEditor_GECompiledevent);
            this.GECompiledevent += new GECompileddelegate(curInstOfFBEditor_GECompiledevent);
        }


        /// <summary>
        /// Finds the system device through the kernel, activates the controller's custom logic tab,
        /// and sets OpenLogicPanel on the custom logic panel with the compiled list. Any exception,
        /// including a failed lookup, is swallowed, so the compile output still stays in the text
        /// box.
        /// </summary>
        private void curInstOfFBEditor_GECompiledevent(LogicStatementList stList)
        {
            try
            {
             
                SystemDeviceBrick systemDevice = this.deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);                

                this.deviceBrick.Kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab", new object[] { "DEV#CONTROLLER", "CustomLogicTabPage" });
                systemDevice.guiManager.SetFunctionalProperty("CustomLogicPanel", "OpenLogicPanel", stList);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the diagram selection.
        /// </summary>
        public void UnSelect()
        {

            if (this.InvokeRequired)
            {
                UnSelectDelegate del = new UnSelectDelegate(UnSelect);
                this.BeginInvoke(del);
                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Deselect();
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }
        /// <summary>
        /// Sets an absolute zoom factor of 0.5; the following Zoom methods do the same with 0.75,
        /// 1, 1.5, 2 and 4.
        /// </summary>
        public void ZoomFiftyPerc()
        {
            if (this.InvokeRequired)
            {
                ZoomFiftyPercDelegate del = new ZoomFiftyPercDelegate(ZoomFiftyPerc);
                this.BeginInvoke(del);
                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Zoom = 0.5f;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        public void ZoomSeventyFive()
        {
            if (this.InvokeRequired)
            {

                ZoomSeventyFiveDelegate del = new ZoomSeventyFiveDelegate(ZoomSeventyFive);

                this.BeginInvoke(del);

                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Zoom = 0.75f;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        public void ZoomHundredPerc()
        {
            if (this.InvokeRequired)
            {
                ZoomHundredPercDelegate del = new ZoomHundredPercDelegate(ZoomHundredPerc);
                this.BeginInvoke(del);
                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Zoom = 1f;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        public void ZoomHundredFifty()
        {
            if (this.InvokeRequired)
            {
                ZoomHundredFiftyDelegate del = new ZoomHundredFiftyDelegate(ZoomHundredFifty);

                this.BeginInvoke(del);

                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Zoom = 1.5f;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        public void ZoomTwoHundred()
        {
            if (this.InvokeRequired)
            {
                ZoomTwoHundredDelegate del = new ZoomTwoHundredDelegate(ZoomTwoHundred);
                this.BeginInvoke(del);
                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Zoom = 2f;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        public void ZoomFourHundred()
        {

            if (this.InvokeRequired)
            {
                ZoomFourHundredDelegate del = new ZoomFourHundredDelegate(ZoomFourHundred);

                this.BeginInvoke(del);

                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Zoom = 4f;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        /// <summary>
        /// Deletes the selected shapes, the same call the property grid makes for an emptied Text.
        /// </summary>
        public void Delete()
        {
            if (this.InvokeRequired)
            {
                DeleteDelegate del = new DeleteDelegate(Delete);

                this.BeginInvoke(del);

                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Delete();
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        /// <summary>
        /// Turns GridShown off; ShowGrid below turns it back on.
        /// </summary>
        public void HideGrid()
        {
            if (this.InvokeRequired)
            {
                HideGridDelegate del = new HideGridDelegate(HideGrid);

                this.BeginInvoke(del);

                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.GridShown = false;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        public void ShowGrid()
        {
            if (this.InvokeRequired)
            {
                ShowGridDelegate del = new ShowGridDelegate(ShowGrid);
                this.BeginInvoke(del);
                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.GridShown = true;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        /// <summary>
        /// Shows the property window only after Load, when graphControl1 exists; propWindow is
        /// created at that same time.
        /// </summary>
        public void ShowPropertyWindow()
        {

            if (this.InvokeRequired)
            {
                ShowPropertyWindowDelegate del = new ShowPropertyWindowDelegate(ShowPropertyWindow);

                this.BeginInvoke(del);

                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    propWindow.Display(true);
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        /// <summary>
        /// Shows the toolbox window again, only after Load.
        /// </summary>
        public void DisplayToolWindow()
        {

            if (this.InvokeRequired)
            {
                DisplayToolWindowDelegate del = new DisplayToolWindowDelegate(DisplayToolWindow);

                this.BeginInvoke(del);

                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    toolWindow.Display(true);
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        /// <summary>
        /// Multiplies the current zoom by 1.1, so three steps from 1.0 give about 1.1, 1.21 and
        /// 1.331; ZoomOut divides by the same factor, so one step in and one step out return close
        /// to the starting zoom.
        /// </summary>
        public void ZoomIn()
        {
            if (this.InvokeRequired)
            {
                ZoomInDelegate del = new ZoomInDelegate(ZoomIn);

                this.BeginInvoke(del);

                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Zoom = this.graphControl1.Zoom * 1.1f;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        public void ZoomOut()
        {

            if (this.InvokeRequired)
            {
                ZoomOutDelegate del = new ZoomOutDelegate(ZoomOut);

                this.BeginInvoke(del);

                return;
            }
            try
            {
                if (this.graphControl1 != null)
                {
                    this.graphControl1.Zoom = this.graphControl1.Zoom / 1.1f;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return;
            }
        }

        #region "Dispose the graphics component"
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion "Dispose the graphics component"

        #region GEF Control Loading initialize
        /// <summary>
        /// Builds the layout: a splitter, the dock holder for tool windows, another splitter, and a
        /// filling panel holding the diagram above a horizontal splitter and a read-only output
        /// box. It also hooks Load. Load later overrides the diagram's grid, context menu and
        /// connection path settings made here.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.dockHolder1 = new FBEditor.DockHolder();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.panel3 = new System.Windows.Forms.Panel();
            this.functionBlockDiagram1 = new Zallanex.FunctionBlock.Core.FunctionBlockDiagram();
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.panel3.SuspendLayout();
            this.SuspendLayout();

            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 43);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(224, 650);
            this.panel1.TabIndex = 7;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(0, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 693);
            this.splitter1.TabIndex = 12;
            this.splitter1.TabStop = false;
            // 
            // dockHolder1
            // 
            this.dockHolder1.BackColor = System.Drawing.Color.White;
            this.dockHolder1.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockHolder1.Location = new System.Drawing.Point(3, 0);
            this.dockHolder1.Name = "dockHolder1";
            this.dockHolder1.Size = new System.Drawing.Size(261, 693);
            this.dockHolder1.TabIndex = 14;
            // 
            // splitter2
            // 
            this.splitter2.Location = new System.Drawing.Point(264, 0);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(3, 693);
            this.splitter2.TabIndex = 15;
            this.splitter2.TabStop = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.functionBlockDiagram1);
            this.panel3.Controls.Add(this.splitter3);
            this.panel3.Controls.Add(this.richTextBox1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(267, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(677, 693);
            this.panel3.TabIndex = 16;
            // 
            // functionBlockDiagram1
            // 
            this.functionBlockDiagram1.AllowAddConnection = true;
            this.functionBlockDiagram1.AllowAddShape = true;
            this.functionBlockDiagram1.AllowDeleteShape = true;
            this.functionBlockDiagram1.AllowDrop = true;
            this.functionBlockDiagram1.AllowMoveShape = true;
            this.functionBlockDiagram1.AutomataPulse = 10;
            this.functionBlockDiagram1.AutoScroll = true;
            this.functionBlockDiagram1.BackgroundColor = System.Drawing.Color.White;
            this.functionBlockDiagram1.BackgroundImagePath = null;
            this.functionBlockDiagram1.BackgroundType = Netron.GraphLib.CanvasBackgroundType.Solid;
            this.functionBlockDiagram1.DefaultConnectionEnd = Netron.GraphLib.ConnectionEnd.Arrow;
            this.functionBlockDiagram1.DefaultConnectionPath = "Rectangular";
            this.functionBlockDiagram1.Dirty = true;
            this.functionBlockDiagram1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.functionBlockDiagram1.DoTrack = false;
            this.functionBlockDiagram1.EnableContextMenu = false;
            this.functionBlockDiagram1.EnableToolTip = true;
            this.functionBlockDiagram1.FileName = null;
            this.functionBlockDiagram1.GradientBottom = System.Drawing.Color.White;
            this.functionBlockDiagram1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.functionBlockDiagram1.GradientTop = System.Drawing.Color.LightSteelBlue;
            this.functionBlockDiagram1.GridShown = true;
            this.functionBlockDiagram1.GridSize = 20;
            this.functionBlockDiagram1.HiddenControl = null;
            this.functionBlockDiagram1.Location = new System.Drawing.Point(0, 0);
            this.functionBlockDiagram1.Name = "functionBlockDiagram1";
            this.functionBlockDiagram1.RestrictToCanvas = true;
            this.functionBlockDiagram1.ShowAutomataController = false;
            this.functionBlockDiagram1.ShowGrid = true;
            this.functionBlockDiagram1.Size = new System.Drawing.Size(677, 536);
            this.functionBlockDiagram1.Snap = false;
            this.functionBlockDiagram1.TabIndex = 14;
            this.functionBlockDiagram1.Text = "functionBlockDiagram1";
            this.functionBlockDiagram1.Zoom = 1f;
            // 
            // splitter3
            // 
            this.splitter3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitter3.Cursor = System.Windows.Forms.Cursors.SizeNS;
            this.splitter3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter3.Location = new System.Drawing.Point(0, 536);
            this.splitter3.Name = "splitter3";
            this.splitter3.Size = new System.Drawing.Size(677, 5);
            this.splitter3.TabIndex = 13;
            this.splitter3.TabStop = false;
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.Color.White;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.richTextBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBox1.Location = new System.Drawing.Point(0, 541);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
            this.richTextBox1.ShowSelectionMargin = true;
            this.richTextBox1.Size = new System.Drawing.Size(677, 152);
            this.richTextBox1.TabIndex = 12;
            this.richTextBox1.Text = "Create Diagram and Hit Compile !!";
            // 
            // FBEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.splitter2);
            this.Controls.Add(this.dockHolder1);
            this.Controls.Add(this.splitter1);
            this.Name = "FBEditor";
            this.Size = new System.Drawing.Size(944, 693);
            this.Load += new System.EventHandler(this.FBEditor_Load);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion GEF Control Loading initialize

        #region " Delegates Decleration "
        /// <summary>
        /// Signature of GECompiledevent; the argument is the full statement list from one compile.
        /// </summary>
        public delegate void GECompileddelegate(LogicStatementList e);
        /// <summary>
        /// Each private delegate matches one command's signature, so that command can pass itself
        /// to BeginInvoke.
        /// </summary>
        private delegate void RenumberLinksDelegate();
        private delegate void ShowAllLinksDelegate();
        private delegate void HideAllLinksDelegate();
        private delegate void RenumberFunctionBlocksDelegate();
        private delegate void SaveGraphicFileAsDelegate(SystemDeviceBrick systemDevice);
        private delegate void OpenGraphicFileDelegate(SystemDeviceBrick systemDevice);
        private delegate void NewGraphicFileDelegate();
        private delegate void CompileToStructuredTextDelegate();
        private delegate void CopyDelegate();
        private delegate void CutDelegate();
        private delegate void PasteDelegate();
        private delegate void SelectAllDelegate();
        private delegate void UnSelectDelegate();
        private delegate void ZoomFiftyPercDelegate();
        private delegate void ZoomSeventyFiveDelegate();
        private delegate void ZoomHundredPercDelegate();
        private delegate void ZoomHundredFiftyDelegate();
        private delegate void ZoomTwoHundredDelegate();
        private delegate void ZoomFourHundredDelegate();
        private delegate void DeleteDelegate();
        private delegate void HideGridDelegate();
        private delegate void ShowGridDelegate();
        private delegate void ShowPropertyWindowDelegate();
        private delegate void DisplayToolWindowDelegate();
        private delegate void ZoomInDelegate();
        private delegate void ZoomOutDelegate();
        #endregion
    }
}
