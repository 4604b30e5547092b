using System.IO;
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Languages;
using CommonTools.IO;
using Xunit;

namespace CommonDomain.Tests
{
    /// <summary>
    /// Starts the architecture of data\LMTest: the languages manager brick with its translations
    /// parameters manager, the dependencies engine and the GUI manager, over a product database
    /// that lists English (1033) and French (1036).
    /// </summary>
    public class LanguagesManagerTests
    {
        private readonly TechnoLayer technoLayer = new TechnoLayer();
        private readonly Kernel kernel = new Kernel();
        private readonly ILanguagesManager languagesManager;

        public LanguagesManagerTests()
        {
            FilesManager filesManager = new FilesManager("CommonDomain.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\LMTest\\kernel.config");
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", kernelConfig), string.Join("\n", technoLayer.Events));
            languagesManager = kernel.ElementsProvider.GetElements<ILanguagesManager>()[0];
        }

        [Fact]
        public void ALanguageOfTheListBecomesTheCurrentCulture()
        {
            Assert.Equal(new[] { 1033, 1036 }, languagesManager.GetSupportedLanguages());
            Assert.Equal("1033", languagesManager.GetCurrentLanguageId());

            languagesManager.SetCurrentLanguage(1036);

            Assert.Equal("1036", languagesManager.GetCurrentLanguageId());
            Assert.Equal(1036, kernel.ServicesManager.GetUICulture().LCID);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ALanguageOutOfTheListFallsBackToOneOfTheList()
        {
            // French (Canada) shares its parent culture with French (France); Japanese matches
            // nothing and falls back to English.
            languagesManager.SetCurrentLanguage(3084);
            Assert.Equal("1036", languagesManager.GetCurrentLanguageId());

            languagesManager.SetCurrentLanguage(1041);
            Assert.Equal("1033", languagesManager.GetCurrentLanguageId());
            Assert.Equal(1033, kernel.ServicesManager.GetUICulture().LCID);
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ALanguageSetWhileStoppedBecomesCurrentAtTheRestart()
        {
            IArchitectureElement brick = (IArchitectureElement)languagesManager;
            brick.Stop();
            languagesManager.SetCurrentLanguage(1036);
            brick.Start();
            Assert.Equal("1036", languagesManager.GetCurrentLanguageId());
            Assert.Equal(1036, kernel.ServicesManager.GetUICulture().LCID);

            // A restart with no language set meanwhile keeps the language in force.
            languagesManager.SetCurrentLanguage(1033);
            brick.Stop();
            brick.Start();
            Assert.Equal("1033", languagesManager.GetCurrentLanguageId());
            kernel.PrepareToRelease();
        }
    }
}
