/*
 * Links presenter keys to an attribute of the parameters manager and records each
 * NotificationLinkedPropertyChanged the presenter raises. Linking reports the attribute's current
 * value at once, and each change reaches every key still linked to it. Relinking a key or
 * unloading the presenter stops that key's notifications from the attribute.
 */
using System.Collections.Generic;
using System.IO;
using ArchitectureLayer;
using CommonTools.IO;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace GUILibraryInterfaces.Tests
{
    /// <summary>
    /// Starts the architecture of data\LinkerTest: one module with the parameters manager brick and
    /// its example model.
    /// </summary>
    public class LinkerTests
    {
        private const string SPEED = "MDL#Example|CFG#Main|PRM#Speed|ATB#Value";

        /// <summary>
        /// Exposes the protected Linker so the test can register a key for an attribute path.
        /// </summary>
        private class LinkedPresenter : BusinessPresenterGeneric
        {
            public void Link(object key, string attributeFullPath)
            {
                Linker.RegisterLink(key, attributeFullPath);
            }
        }

        [Fact]
        public void LinkedAttributeChangeReachesTheOwnerWithItsKeyAndValue()
        {
            var kernel = new Kernel();
            var filesManager = new FilesManager("GUILibraryInterfaces.Tests");
            // No techno layers are passed, and the config path lies under the bin folder.
            Assert.True(kernel.Initialize(null, null, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\LinkerTest\\kernel.config")));
            ParametersManagerBrick brick = kernel.ElementsProvider.GetElements<ParametersManagerBrick>()[0];
            IAttribute speed = brick.parameterManagerPort.GetAttribute(SPEED);

            var presenter = new LinkedPresenter();
            presenter.InitializePresenter("panel1");
            presenter.SetKernel(kernel);
            var notified = new List<string>();
            presenter.BusinessEventOccured += events =>
            {
                // Only the first event of each batch is read, so each batch is taken to carry one
                // change.
                var change = (NotificationLinkedPropertyChanged)events[0];
                notified.Add(change.PanelId + " " + change.PropertyName + "=" + change.PropertyValue);
            };

            presenter.Link("speed", brick.FullId + "|" + SPEED);
            // A parameters manager id that starts with '#' is in the kernel's domain.
            presenter.Link("relative", brick.FullId.Substring(kernel.DomainId.Length) + "|" + SPEED);
            Assert.True(speed.ChangeFromString(null, "2000"));
            // Each Link reports 1500 straight away, and then the change to 2000 reaches both keys
            // in link order.
            Assert.Equal(new[] { "panel1 speed=1500", "panel1 relative=1500", "panel1 speed=2000", "panel1 relative=2000" }, notified);

            // Linking a key again, and unloading, leave the former attributes.
            presenter.Link("speed", brick.FullId + "|MDL#Example|CFG#Main|PRM#Limit|ATB#Value");
            speed.ChangeFromString(null, "2100");
            presenter.Unload();
            speed.ChangeFromString(null, "2200");
            Assert.Equal(new[] { "panel1 speed=0", "panel1 relative=2100" }, notified.GetRange(4, 2));
            Assert.Equal(6, notified.Count);
            kernel.PrepareToRelease();
        }
    }
}
