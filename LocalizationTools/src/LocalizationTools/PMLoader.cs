/*
 * Turns an XML file into parameter models and passes each model to an IModelHandler along with the
 * file name. The constructor builds the parameters-manager port from two fixed relative paths,
 * which resolve against the current working directory. loadModel parses the file and loads every
 * Model element through the port. It then hands each model the port holds to the handler and
 * unloads that model by Id.
 */
using System;
using System.Collections.Generic;
using ParametersManager;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model;

namespace LocalizationTools
{
	/// <summary>
	/// Remplace TGlobalParametersModel.
	/// L'objectif principal est de construire un modèle paramètres à partir 
	/// d'un fichier CD (A et I)
	/// </summary>	
	public class PMLoader
	{
		#region field
		private IParametersManagerPort parametersManagerPort = null;
		private IDictionary<string, IModel> fileModels = new Dictionary<string, IModel>();
		private LocalizationTools.PM.Architecture.PmBrickTestInitializer pmBrickTestInitializer;
		private ILog logger;
		private IModelHandler modelHandler;
        private readonly string _CONFIG_FILE = @".\data\FmkTools\ModelViewer\CD.PM.Config";
        private readonly string _CONTEXT_FILE = @".\data\FmkTools\ModelViewer\CD.PM.Context.xml";
		
		#endregion

		public PMLoader(IModelHandler modelHandler_p, ILog logger_p)
		{
			logger = logger_p;
			modelHandler = modelHandler_p;
			initPM();
		}
        
		public void loadModel(string fileName_p)
        {
			try
			{
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // A null resolver stops the loader from fetching external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(fileName_p);
                // "//Model" matches Model elements at any depth, each loaded separately from its
                // outer XML.
                System.Xml.XmlNodeList nOdes = doc.SelectNodes("//Model");
                foreach (System.Xml.XmlNode oneModel in nOdes)
                {
                    parametersManagerPort.LoadModelFromResource(oneModel.OuterXml, null);
                }
			}
			catch (Exception ex)
			{
				// Failures go to the console, not to the logger. Models loaded before the error
				// are still handled below.
				Console.WriteLine("Error during models parsing : " + ex.Message);
			}

            // Iterates every model the port reports, not only those from this file, and unloads
            // each one right after its handler returns.
            foreach (IModel m in parametersManagerPort.GetModels())
            {
                modelHandler.handleModel(m, fileName_p);
                parametersManagerPort.UnloadModel(m.Id);

            }
		}


		private void  initPM()
		{
            pmBrickTestInitializer = new LocalizationTools.PM.Architecture.PmBrickTestInitializer(_CONFIG_FILE, _CONTEXT_FILE, logger);
			parametersManagerPort = pmBrickTestInitializer.parametersManagerPort;

		}
        
	}
	
}
