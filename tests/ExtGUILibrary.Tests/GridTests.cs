/*
 * These tests bind an ExtPSGridGrouping grid and an ExtPSTreeView tree to the parameters manager
 * of a kernel started from data\GridTest. CreateGrid applies the configuration model, the "Motor"
 * data source and the "Main" data set, asserting each step. Shown reads the displayed values of a
 * column. FindCell maps a row id and a column id to table coordinates for editing. The tests cover
 * display, editing and range refusal, suspended editing, culture-independent stepping, a
 * hierarchized model that hides empty nodes, search, filters and hidden rows. The tree tests cover
 * owner-based updates and a finalizer that must not block on the UI thread.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer;
using CommonTools.IO;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Panels;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;
using CommonDomain.Tests;
using Xunit;

namespace ExtGUILibrary.Tests
{
    /// <summary>
    /// A grid and a tree bound to the parameters manager of a started kernel, which holds the models
    /// of data\GridTest: the grid configuration "GridPM" and the data "Motor".
    /// </summary>
    public class GridTests
    {
        /// <summary>
        /// The row id of the Speed parameter. Its Value attribute is reached by appending
        /// "|ATB#Value".
        /// </summary>
        private const string SPEED = "MDL#Motor|CFG#Main|PRM#Speed";

        private readonly Kernel kernel = new Kernel();
        private readonly IParametersManagerPort port;

        public GridTests()
        {
            FilesManager filesManager = new FilesManager("ExtGUILibrary.Tests");
            TechnoLayer technoLayer = new TechnoLayer();
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\GridTest\\kernel.config")));
            // The first parameters manager brick is used for the port and for the services
            // registered below.
            port = kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0].parameterManagerPort;
            // The system device brick registers the one parameters manager service that widgets call by id.
            kernel.ServicesManager.RegisterSynchronousService(new ParametersManager.Services.ParametersManagerServices(kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0]));
            // Both models are read as text from the bin folder's data\GridTest and loaded into the
            // one port.
            foreach (string model in new[] { "Grid.PM.xml", "Motor.PM.xml" })
            {
                port.LoadModelFromResource(File.ReadAllText(Path.Combine(filesManager.BinFolderAbsolutePath, "data", "GridTest", model)), null);
            }
        }

        private ExtPSGridGrouping CreateGrid(string gridModelId = "GridPM", bool withKernel = true)
        {
            var grid = new ExtPSGridGrouping { Size = new System.Drawing.Size(600, 300) };
            // CreateControl runs before any configuration is applied to the grid.
            grid.CreateControl();
            // With withKernel false, the grid is given no kernel, which the up/down test below
            // relies on to run without a service.
            if (withKernel)
            {
                grid.SetKernel(kernel);
            }
            Assert.True(grid.SetConfigurationPM(port, gridModelId));
            Assert.True(grid.SetDataSourcePM(port, "Motor"));
            Assert.True(grid.SelectDisplayedData("Main"));
            return grid;
        }

        private static List<string> Shown(ExtPSGridGrouping grid, string columnId)
        {
            // FilteredRecords excludes rows removed by column filters or HideRow. The "as string"
            // cast yields null for any non-string value.
            return grid.Table.FilteredRecords.Select(record => record.GetValue(columnId) as string).ToList();
        }

        /// <summary>
        /// The table position of a parameter's cell, found through the grid's own cell lookup.
        /// </summary>
        private static int[] FindCell(ExtPSGridGrouping grid, string rowId, string columnId)
        {
            GridTableControl table = grid.TableControl;
            // Row 0 and column 0 are skipped and columns run up to ColCount inclusive. The first
            // match wins, and when nothing matches the method returns null, so indexing its result
            // would throw.
            for (int row = 1; row < table.Model.RowCount; row++)
            {
                for (int col = 1; col <= table.Model.ColCount; col++)
                {
                    CellDescriptor cell = grid.GetCell(table.Model[row, col].TableCellIdentity);
                    if (cell != null && cell.RowId == rowId && cell.ColumnId == columnId)
                    {
                        return new[] { row, col };
                    }
                }
            }
            return null;
        }

        [Fact]
        public void GridShowsTheParametersOfTheSelectedConfiguration()
        {
            UiThread.Run(() =>
            {
                ExtPSGridGrouping grid = CreateGrid();

                // The rows appear in model order, each with its name in the grid's own name column
                // and its value in "Value".
                Assert.Equal(new[] { "Speed", "Current", "Delay" }, Shown(grid, "ExtPSGridGrouping_Name"));
                Assert.Equal(new[] { "1500", "12", "12" }, Shown(grid, "Value"));
                Assert.Equal(new[] { "Name", "Value" }, grid.GetColumnOrder().Select(column => column.Label));
                Assert.NotNull(FindCell(grid, SPEED, "Name"));
                grid.Dispose();
            });
        }

        [Fact]
        public void GridPanelLoadsTheModelOfItsConfigurationAndShowsTheDataSetOfItsProperties()
        {
            UiThread.Run(() =>
            {
                // The panel is configured as in the DeviceView tests: the grid model renamed
                // "PanelGrid" after a ParameterManagerPortId element.
                string gridModel = File.ReadAllText(Path.Combine(new FilesManager("ExtGUILibrary.Tests").BinFolderAbsolutePath, "data", "GridTest", "Grid.PM.xml"));
                var panel = new GridPanel();
                panel.CreateControl();
                panel.SetKernel(kernel);
                panel.SetConfiguration("<Configuration><ParameterManagerPortId value=\"" + port.PMId + "\" />"
                    + gridModel.Substring(gridModel.IndexOf("<Model")).Replace("GridPM", "PanelGrid") + "</Configuration>");
                // The data source is given as a pair of port and model id, and the data set is
                // then selected by name.
                panel.SetPropertyValue("DATA_SOURCE_PMPORT_MODELID", new KeyValuePair<IParametersManagerPort, string>(port, "Motor"));
                panel.SetPropertyValue("DATA_SOURCE_DATASET", "Main");

                // Applying the configuration loaded the "PanelGrid" model into the port.
                Assert.NotNull(port.GetModel("PanelGrid"));
                Assert.Equal(new[] { "Speed", "Current", "Delay" }, Shown(panel.Grid, "ExtPSGridGrouping_Name"));
                panel.Unload();
            });
        }

        [Fact]
        public void CellEditWritesTheAttributeAndAModelChangeShowsInTheGrid()
        {
            UiThread.Run(() =>
            {
                ExtPSGridGrouping grid = CreateGrid();
                int[] cell = FindCell(grid, SPEED, "Value");
                GridTableControl table = grid.TableControl;

                Assert.True(table.CurrentCell.MoveTo(cell[0], cell[1]));
                table.CurrentCell.BeginEdit();
                table.CurrentCell.Renderer.ControlText = "2000";
                // Ending the edit commits the text through to the parameters manager attribute.
                table.CurrentCell.EndEdit();
                Assert.Equal("2000", port.GetAttribute(SPEED + "|ATB#Value").AsString());

                // A value out of the attribute's range is refused, and the attribute keeps its value.
                table.CurrentCell.BeginEdit();
                // 5000 lies outside the Speed attribute's range, so ending the edit leaves the
                // attribute at 2000.
                table.CurrentCell.Renderer.ControlText = "5000";
                table.CurrentCell.EndEdit();
                Assert.Equal("2000", port.GetAttribute(SPEED + "|ATB#Value").AsString());

                // The label column only displays its attribute: it does not open for editing.
                int[] label = FindCell(grid, SPEED, "Name");
                Assert.True(table.CurrentCell.MoveTo(label[0], label[1]));
                table.CurrentCell.BeginEdit();
                Assert.False(table.CurrentCell.IsEditing);

                // The change is made on the model with a null sender, and the grid shows it; Speed
                // keeps its edited 2000.
                port.GetAttribute("MDL#Motor|CFG#Main|PRM#Delay|ATB#Value").ChangeFromString(null, "30");
                Assert.Equal(new[] { "2000", "12", "30" }, Shown(grid, "Value"));
                grid.Dispose();
            });
        }

        [Fact]
        public void SuspendedEditingKeepsCellsClosedAndResumeOpensThemAgain()
        {
            UiThread.Run(() =>
            {
                ExtPSGridGrouping grid = CreateGrid();
                int[] cell = FindCell(grid, SPEED, "Value");
                GridTableControl table = grid.TableControl;

                // While editing is suspended, BeginEdit on a value cell does not open it.
                grid.SuspendEditing();
                Assert.True(table.CurrentCell.MoveTo(cell[0], cell[1]));
                table.CurrentCell.BeginEdit();
                Assert.False(table.CurrentCell.IsEditing);

                grid.ResumeEditing();
                table.CurrentCell.BeginEdit();
                Assert.True(table.CurrentCell.IsEditing);
                // CancelEdit leaves edit mode without writing anything to the attribute.
                table.CurrentCell.CancelEdit();
                grid.Dispose();
            });
        }

        [Fact]
        public void UpDownStepWithoutAServiceKeepsTheDecimalPointUnderAGermanCulture()
        {
            UiThread.Run(() =>
            {
                ExtPSGridGrouping grid = CreateGrid(withKernel: false);
                int[] cell = FindCell(grid, SPEED, "Value");
                // The cell model's Tag holds the conversion that computes the up/down steps.
                var conversion = (ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels.ICellConversion)grid.TableControl.Model[cell[0], cell[1]].Tag;
                // The thread's culture is saved and restored in finally, so later code on this UI
                // thread keeps its own culture.
                System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                try
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                    // de-DE uses a comma as its decimal separator, yet a step of one from "2.5"
                    // gives "3.5" and "1.5" with the point kept.
                    Assert.Equal("3.5", conversion.GetEditModeIncrementedValueOfEditionAttribute("2.5"));
                    Assert.Equal("1.5", conversion.GetEditModeDecrementedValueOfEditionAttribute("2.5"));
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                    grid.Dispose();
                }
            });
        }

        /// <summary>
        /// A hierarchized grid that hides its empty nodes, in a configuration that names no optimized root.
        /// </summary>
        [Fact]
        public void HierarchizedGridHidingEmptyNodesWithoutAnOptimizedRootShowsItsDataSet()
        {
            string gridModel = File.ReadAllText(Path.Combine(new FilesManager("ExtGUILibrary.Tests").BinFolderAbsolutePath, "data", "GridTest", "Grid.PM.xml"));
            // The grid model is copied as "HidingGridPM" with three text replacements: a
            // HideNodeWithNoChild attribute definition is added, GridMode is switched from Flat to
            // Hierarchized, and the new attribute is set to true. A replacement whose text is not
            // found changes nothing.
            port.LoadModelFromResource(gridModel.Replace("GridPM", "HidingGridPM")
                .Replace("<Attributes>", "<Attributes>\n    <Attribute id=\"HideNodeWithNoChild\" dataTypeId=\"String\" defaultValue=\"false\" />")
                .Replace("<Attribute attributeId=\"GridMode\" defaultValue=\"Flat\" />", "<Attribute attributeId=\"GridMode\" defaultValue=\"Hierarchized\" />\n      <Attribute attributeId=\"HideNodeWithNoChild\" defaultValue=\"true\" />"), null);
            UiThread.Run(() =>
            {
                ExtPSGridGrouping grid = CreateGrid("HidingGridPM");

                // With the hierarchy shown, the data set "Main" is the single top record.
                Assert.Equal("Main", Assert.Single(grid.Table.Records).GetValue("ExtPSGridGrouping_Name"));
                grid.Dispose();
            });
        }

        [Fact]
        public void SearchSelectsTheMatchingCellsInTurn()
        {
            UiThread.Run(() =>
            {
                ExtPSGridGrouping grid = CreateGrid();

                // The uppercase text still matches, so matching ignores case. Each Next call
                // selects the following match: Speed first, then Current.
                Assert.True(grid.Search("MOTOR", null, eSearchWay.Next));
                Assert.Equal(SPEED, Assert.Single(grid.GetSelectedCells()).RowId);
                Assert.True(grid.Search("MOTOR", null, eSearchWay.Next));
                Assert.Equal("MDL#Motor|CFG#Main|PRM#Current", Assert.Single(grid.GetSelectedCells()).RowId);

                // A search that finds nothing returns false and clears the selection.
                Assert.False(grid.Search("torque", null, eSearchWay.Next));
                Assert.Empty(grid.GetSelectedCells());
                grid.Dispose();
            });
        }

        [Fact]
        public void ColumnFilterHidesTheOtherRowsAndHiddenRowsStayHidden()
        {
            UiThread.Run(() =>
            {
                ExtPSGridGrouping grid = CreateGrid();

                // The filter keeps only rows whose Value is "12", which leaves Current and Delay.
                grid.SetColumnFilters(new Dictionary<string, string> { { "Value", "12" } });
                Assert.Equal(new[] { "Current", "Delay" }, Shown(grid, "ExtPSGridGrouping_Name"));

                // The row is hidden by name, and a later search returns false for "start".
                grid.HideRow("Delay");
                Assert.Equal(new[] { "Current" }, Shown(grid, "ExtPSGridGrouping_Name"));
                Assert.False(grid.Search("start", null, eSearchWay.Next));
                grid.Dispose();
            });
        }

        [Fact]
        public void TreeShowsTheGroupsOfTheModelByTheirLabel()
        {
            UiThread.Run(() =>
            {
                var tree = new ExtPSTreeView(null, string.Empty);
                // The nodes are tied to the owner key "Owner", and ReleaseByOwner with the same
                // key removes them again.
                tree.UpdateByOwner("Owner", port.GetModel("Motor").GetGroup("Tree"));

                Assert.Equal(new[] { "Drive settings", "Protection" }, tree.Nodes.Cast<Syncfusion.Windows.Forms.Tools.TreeNodeAdv>().Select(node => node.Text));
                Assert.Equal("Thermal", tree.Nodes[1].Nodes[0].Text);

                // A change to a group's label renames its tree node.
                port.GetModel("Motor").GetGroup("Drive").GetAttribute("label").ChangeFromString(null, "Drive");
                Assert.Equal("Drive", tree.Nodes[0].Text);

                tree.ReleaseByOwner("Owner");
                Assert.Equal(0, tree.Nodes.Count);
                tree.Dispose();
            });
        }

        /// <summary>
        /// A tree left to its finalizer, whose thread is not the tree's UI thread: the finalizer does not wait for
        /// that thread (under Mono an Invoke to a UI thread that no longer pumps, or is gone, waits for ever, and
        /// the frame or the test host never exits).
        /// </summary>
        [Fact]
        public void TreeLeftToTheFinalizerDoesNotWaitForItsUIThread()
        {
            TreeLeftToTheFinalizer tree = null;
            // Reading Handle creates the window on the UI thread, which ties the tree to that
            // thread.
            UiThread.Run(() => { tree = new TreeLeftToTheFinalizer(); System.IntPtr handle = tree.Handle; });
            // IsBackground keeps a blocked finalizer thread from holding the process open, and
            // Join fails the test after ten seconds.
            var finalizer = new System.Threading.Thread(tree.Finalized) { IsBackground = true };
            finalizer.Start();
            Assert.True(finalizer.Join(10000));
            // The real disposal runs on the tree's own UI thread.
            UiThread.Run(tree.Dispose);
        }

        private class TreeLeftToTheFinalizer : ExtPSTreeView
        {
            public TreeLeftToTheFinalizer() : base(null, string.Empty)
            {
            }

            public void Finalized()
            {
                // Dispose(false) takes the path of the dispose pattern that a finalizer takes.
                Dispose(false);
            }
        }
    }
}
