using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer;
using CommonTools.IO;
using DependenciesEngine;
using KernelInterfaces.Techno;
using ModelViewerControl.Dialog;
using ParametersManager.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using CommonDomain.Tests;
using Xunit;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Tests
{
    /// <summary>
    /// Starts the architecture of data\PMTest: one module holding the parameters manager brick,
    /// with the example model of its context, and the dependencies engine brick.
    /// </summary>
    public class ParametersManagerTests
    {
        private const string SPEED = "MDL#Example|CFG#Main|PRM#Speed|ATB#Value";
        private const string CONTROL = "MDL#Example|CFG#Main|PRM#Control|ATB#Value";

        private readonly TechnoLayer technoLayer = new TechnoLayer();
        private readonly Kernel kernel = new Kernel();
        private readonly IParametersManagerPort port;

        public ParametersManagerTests()
        {
            FilesManager filesManager = new FilesManager("ParametersManager.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\PMTest\\kernel.config");
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", kernelConfig), string.Join("\n", technoLayer.Events));
            port = kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0].parameterManagerPort;
            // The system device brick registers the one parameters manager service that widgets call by id.
            kernel.ServicesManager.RegisterSynchronousService(new ParametersManager.Services.ParametersManagerServices(kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0]));
        }

        private string Value(string path)
        {
            return port.GetAttribute(path).AsString();
        }

        /// <summary>The dependencies engine brick, with the example rules loaded for the port.</summary>
        private DependencyEngineBrick EngineWithTheExampleRules()
        {
            DependencyEngineBrick brick = kernel.ElementsProvider.GetElements<DependencyEngineBrick>()[0];
            brick.dependenciesEngine.RegisterAttributeProvider(port);
            brick.dependenciesEngine.LoadDependencies(port.PMId, kernel.GetFullAbsoluteDataPath(null, "data\\DependenciesEngine\\Example.Dependencies.xml"), true, null);
            return brick;
        }

        [Fact]
        public void ModelLoadsAndItsValuesAreReadAndWrittenThroughThePort()
        {
            Assert.Equal("Example", Assert.Single(port.GetModels()).Id);
            Assert.Equal("1500", Value(SPEED));
            Assert.Equal("rpm", ((IExtendedAttribute)port.GetAttribute(SPEED)).GetProperty("Unit").AsString());

            Assert.True(port.GetAttribute(SPEED).ChangeFromString(null, "2000"));
            Assert.Equal("2000", Value(SPEED));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ServiceWritesAndShowsTheDisplayedValue()
        {
            IAttribute control = port.GetAttribute(CONTROL);
            object[] written = kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices", PMServicesType.WriteEditModeValueToAttribute, control, "Automatic");
            object[] shown = kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices", PMServicesType.GetDisplayModeValueOfAttribute, control);

            Assert.Equal(new object[] { true }, written);
            Assert.Equal("Auto", control.AsString());
            Assert.Equal(new object[] { "Automatic" }, shown);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ValueOutOfItsRangeIsRefused()
        {
            Assert.False(port.GetAttribute(SPEED).ChangeFromString(null, "3001"));
            Assert.False(port.GetAttribute(CONTROL).ChangeFromString(null, "Off"));
            Assert.Equal("1500", Value(SPEED));
            Assert.Equal("Manual", Value(CONTROL));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ForbiddenValueGivenAsAnotherIntegerTypeLeavesTheRange()
        {
            IAttribute speed = port.GetAttribute(SPEED);
            speed.Range.AddForbiddenValue(1000);

            Assert.False(speed.ChangeFromString(null, "1000"));
            Assert.True(speed.ChangeFromString(null, "999"));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void IntegerBeyondTheAttributeTypeIsRefusedNotWrapped()
        {
            Attribute int16 = new Int16Type().InstantiateAttribute("Value", false, "0");
            Attribute int32 = new Int32Type().InstantiateAttribute("Value", false, "0");
            int16.UpdateRange(new Int16Type().GetRange());
            int32.UpdateRange(new Int32Type().GetRange());

            Assert.False(int16.ChangeFrom(null, 40000));
            Assert.False(int32.ChangeFrom(null, 3000000000L));
            Assert.Equal("0", int16.AsString());
            Assert.Equal("0", int32.AsString());
            kernel.PrepareToRelease();
        }

        [Fact]
        public void DoubleValueGoesThroughItsHexText()
        {
            IAttribute source = new DoubleType().InstantiateAttribute("Value", false, "1.5");
            IAttribute target = new DoubleType().InstantiateAttribute("Value", false, "0");

            Assert.True(target.ChangeFromHexString(null, source.AsHexString()));
            Assert.Equal("1.5", target.AsString());
            kernel.PrepareToRelease();
        }

        [Fact]
        public void CircularQueueTextWithoutIncrementOrItemsKeepsTheItems()
        {
            IAttribute queue = new CircularQueueOfDoubleType().InstantiateAttribute("Trace", false, "");

            Assert.True(queue.ChangeFromString(null, "[20;500]{1§2}"));
            Assert.StartsWith("[20;500;", queue.AsString());
            Assert.False(queue.ChangeFromString(null, "[20;500]"));
            Assert.EndsWith("{1§2}", queue.AsString());
            kernel.PrepareToRelease();
        }

        [Fact]
        public void PairTextWithoutBracketsOrWithEmptyBracketsIsRefused()
        {
            PairDoubleAttribute pair = (PairDoubleAttribute)new PairDoubleType().InstantiateAttribute("Point", false, "(1;2)");

            Assert.False(pair.ChangeFromString(null, "3;4"));
            Assert.False(pair.ChangeFromString(null, "()"));
            Assert.False(pair._CanParse("3;4"));
            Assert.True(pair.ChangeFromString(null, "(3;4)"));
            Assert.Equal("(3;4)", pair.AsString());
            kernel.PrepareToRelease();
        }

        [Fact]
        public void CheckingPairTextLeavesThePairAsItWas()
        {
            PairDoubleAttribute pair = (PairDoubleAttribute)new PairDoubleType().InstantiateAttribute("Point", false, "(1;2)");

            Assert.True(pair._CanParse("(3;4)"));
            Assert.Equal("(1;2)", pair.AsString());
            kernel.PrepareToRelease();
        }

        [Fact]
        public void SavedDataLoadsBackZippedAndPlain()
        {
            port.GetAttribute(SPEED).ChangeFromString(null, "2500");
            string zipped = "<ParametersManagerData>" + port.SaveModelData("Example") + "</ParametersManagerData>";
            string savedArchitecture = kernel.GetDataToSave();
            port.GetAttribute(SPEED).ChangeFromString(null, "100");

            port.LoadModelFromResource(null, zipped);
            Assert.Equal("2500", Value(SPEED));

            port.LoadModelFromResource(null, "<ParametersManagerData><ModelData modelId=\"Example\"><Config setId=\"Main\"><Par setId=\"Speed\"><Att valueId=\"Value\" value=\"2200\" /></Par></Config></ModelData></ParametersManagerData>");
            Assert.Equal("2200", Value(SPEED));

            Assert.True(kernel.SetDataToLoad(savedArchitecture));
            Assert.Equal("2500", Value(SPEED));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void SavedDataAgainstItsSchemaIsRefused()
        {
            port.LoadModelFromResource(null, "<ParametersManagerData><ModelData modelId=\"Example\"><Par setId=\"Speed\"><Att valueId=\"Value\" value=\"2200\" /></Par></ModelData></ParametersManagerData>");

            Assert.Equal("1500", Value(SPEED));
            Assert.Contains(technoLayer.Events, e => e.Contains("Document not valid"));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ModelViewerShowsTheConfigurationsAndTheirAttributes()
        {
            ModelViewerControl.ModelViewerControl viewer = new ModelViewerControl.ModelViewerControl();
            SplitContainer split = (SplitContainer)viewer.Controls[0];
            TreeView tree = (TreeView)split.Panel1.Controls[0];
            viewer.CreateControl();
            viewer.Initialize(null);

            viewer.LoadAllPM(new List<IParametersManagerPort> { port });
            Assert.Equal(port.PMId + " : Example", Assert.Single(tree.Nodes.Cast<TreeNode>()).Text);
            tree.SelectedNode = tree.Nodes[0].Nodes[0];

            Assert.Equal("Config : Main", tree.SelectedNode.Text);
            Assert.Equal(5, ((AttributesList)split.Panel2.Controls[0]).Grid.RowCount);
            viewer.ReleaseAllPM();
            Assert.Equal(0, tree.Nodes.Count);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void DependencyRuleFiresWhenTheWatchedAttributeChanges()
        {
            EngineWithTheExampleRules();
            Assert.True(technoLayer.Events.Count == 0, string.Join("\n", technoLayer.Events));
            Assert.Equal("0", Value("MDL#Example|CFG#Main|PRM#Limit|ATB#Value"));

            port.GetAttribute("MDL#Example|CFG#Main|PRM#Running|ATB#Enabled").ChangeFromString(null, "True");

            Assert.Equal("1500", Value("MDL#Example|CFG#Main|PRM#Limit|ATB#Value"));
            Assert.Equal("Auto", Value(CONTROL));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ChangeAfterTheRulesAreUnloadedReachesNoRule()
        {
            DependencyEngineBrick brick = EngineWithTheExampleRules();

            brick.dependenciesEngine.UnloadAllDependencies();
            port.GetAttribute("MDL#Example|CFG#Main|PRM#Running|ATB#Enabled").ChangeFromString(null, "True");

            Assert.Equal("0", Value("MDL#Example|CFG#Main|PRM#Limit|ATB#Value"));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void RestartAfterAPausedChangeOfAnUnloadedGroupGoesThrough()
        {
            DependencyEngineBrick brick = EngineWithTheExampleRules();

            brick.Stop();
            port.GetAttribute("MDL#Example|CFG#Main|PRM#Running|ATB#Enabled").ChangeFromString(null, "True");
            brick.dependenciesEngine.UnloadDependenciesFromGroup("Example");
            brick.Start();
            kernel.PrepareToRelease();
        }
    }
}
