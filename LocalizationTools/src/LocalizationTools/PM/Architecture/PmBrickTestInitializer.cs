/*
 * Builds and starts a parameters manager brick with stub module and kernel objects, then exposes
 * the brick and its port. The constructor looks for a config file and a context file in the
 * executable's directory. It calls Load, LoadContext, Initialize and Start in that order, and
 * reads the port last. Two static helpers resolve relative names against the same directory.
 */
using System.Xml;
using System.IO;
using ParametersManager.Architecture;
using ArchitectureLayer.Architecture;
using System.Windows.Forms;

namespace LocalizationTools.PM.Architecture
{
    class PmBrickTestInitializer
    {
        ILog log;
        public ParametersManagerBrick parametersManagerBrick;
        public IParametersManagerPort parametersManagerPort;

        public PmBrickTestInitializer(string configFileFullPath, string contextFileFullPath, ILog log)
        {
            this.log = log;
            

            parametersManagerBrick = new ParametersManagerBrick();
            parametersManagerBrick.ValorizeWithoutEncoder = true;
            parametersManagerBrick.ValorizeWithAllProperties = true;
            // simulation du chargement d'un module système, contexte et noyau
            MyModule module = new MyModule();
            MyKernel kernel = new MyKernel(log);

            // chargement du fichier de config
            DirectoryInfo directory = new FileInfo(Application.ExecutablePath).Directory;

            XmlDocument configFile = new XmlDocument();
            // The argument is used as a search pattern in the executable's directory, not as a
            // full path; the first match is taken, and if nothing matches, an
            // IndexOutOfRangeException is thrown.
            configFile.Load(directory.GetFiles(configFileFullPath)[0].FullName);
            
            // load
            parametersManagerBrick.Load(module, kernel, "PM1", configFile, ".");

            // chargement du fichier contexte et chargement dans la brique
            XmlDocument contextDoc = new XmlDocument();
            FileInfo[] contextFiles = directory.GetFiles(contextFileFullPath);
            contextDoc.Load(contextFiles[0].FullName);
            parametersManagerBrick.LoadContext(contextDoc.DocumentElement);

            // initialisation et démarrage de la brique PM
            parametersManagerBrick.Initialize();
            parametersManagerBrick.Start();

            parametersManagerPort = parametersManagerBrick.parameterManagerPort;
        }

        /// <summary>
        /// Combines the executable's directory with the first parameter, so "cfg.xml" becomes that
        /// directory plus cfg.xml; ReturnAbsoluteDataPath uses the second parameter instead.
        /// </summary>
        public static object ReturnAbsoluteBinPath(object[] parameters, object context)
        {
            FileInfo info = new FileInfo(Application.ExecutablePath);
            return Path.Combine(info.Directory.FullName, (string)parameters[0]);
        }

        public static object ReturnAbsoluteDataPath(object[] parameters, object context)
        {
            FileInfo info = new FileInfo(Application.ExecutablePath);
            return Path.Combine(info.Directory.FullName, (string)parameters[1]);
        }
    }
}
