/*
 * Configures a panel's flat grid from the panel's XML configuration. InitializePresenter finds the
 * GUI manager brick for the current domain, reads the panel's configuration string and passes it
 * to SetConfiguration. SetConfiguration extracts a parameters-manager port id, a model id and the
 * model's XML. It then loads that XML into the matching port, and SetConfigurationPM fetches the
 * model by id and hands it to the LoadConfiguration hook. Subclasses supply request handling and
 * override LoadConfiguration to fill the grid.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GUILibraryInterfaces.UIPresenter;
using GUIManager.Architecture;
using GUIManager.Common;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;

namespace CommonFmkBusinessLib.FlatGrid
{
    public abstract class FlatGridBusinessPresenter : FunctionalBusinessPresenter
    {
        #region

        /// <summary>
        /// Suffix appended to the kernel's DomainId to build the GUI manager brick's element id.
        /// </summary>
        private const string GuiModuleElementId = "#GUIModule#GUIModule.CD.GUIManager";

        #endregion

        #region GUILibraryInterfaces.UIPresenter.BusinessPresenter

        /// <summary>
        /// Initialization of the panel, containing a flat grid.
        /// </summary>
        /// 
        /// <param name="panelId">Identification of the element containing the flat grid</param>
        /// 
        public override bool InitializePresenter(string panelId)
        {
            bool returnStatus = false;
            // Starts true and is ANDed with the false returnStatus on each failure path, so the
            // method returns true only when the brick and a non-empty panel configuration were
            // both found.
            bool operationSucceed = true;

            GUIManagerBrick thisBrick = kernel.ElementsProvider.GetElement<GUIManagerBrick>(kernel.DomainId + GuiModuleElementId);
            if (thisBrick != null)
            {
                PanelData currentPanel = thisBrick.GetPanelData(panelId);
                if ((currentPanel != null) && (!string.IsNullOrEmpty(currentPanel.Configuration)))
                {
                    SetConfiguration(currentPanel.Configuration);
                }
                else
                {
                    operationSucceed &= returnStatus;
                }
            }
            else
            {
                operationSucceed &= returnStatus;
            }

            return operationSucceed;
        }

        public void SetConfiguration(string buffer)
        {
            string pmId = null;
            string modelId = null;
            string modelBuffer = null;
            //Lecture de la configuration
            var doc = new XmlDocument();
            // With no resolver, parsing does not fetch DTDs or external entities referenced by the
            // configuration.
            doc.XmlResolver = null;

            // The XML is parsed only when the buffer is non-empty; otherwise all three values stay
            // null and nothing is loaded.
            if (!string.IsNullOrEmpty(buffer) || (doc.Equals(string.Empty)))
            {
                doc.InnerXml = buffer;
                // Only the first ParameterManagerPortId element is used, and only its value
                // attribute. For example, <ParameterManagerPortId value="PM1"/> with <Model
                // id="M1">…</Model> gives pmId "PM1" and modelId "M1".
                XmlNodeList idPM = doc.GetElementsByTagName("ParameterManagerPortId");
                if (idPM.Count > 0)
                {
                    XmlAttributeCollection att = idPM[0].Attributes;
                    if (att != null)
                    {
                        XmlAttribute valuePM = att["value"];
                        if (valuePM != null)
                        {
                            pmId = valuePM.Value;
                        }
                    }
                }

                XmlNodeList model = doc.GetElementsByTagName("Model");
                if (model.Count > 0)
                {
                    XmlAttributeCollection att = model[0].Attributes;
                    if (att != null)
                    {
                        XmlAttribute valueModelId = att["id"];
                        if (valueModelId != null)
                        {
                            modelId = valueModelId.Value;

                        }
                    }
                    // OuterXml keeps the Model element's own tag and attributes, so the port
                    // receives the complete model definition.
                    modelBuffer = model[0].OuterXml;
                }
            }
            // All three values are required; if any is missing, the method returns without loading
            // or reporting anything.
            if (pmId != null && modelId != null && !string.IsNullOrEmpty(modelBuffer))
            {
                //Chargement du modèle
                IParametersManagerPort paramManagerPort = null;
                IEnumerable<ParametersManagerBrick> bricks = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
                // The first brick whose port has a matching PMId is taken; if none matches,
                // nothing is loaded.
                foreach (ParametersManagerBrick brick in bricks)
                {
                    if (brick.parameterManagerPort.PMId == pmId)
                    {
                        paramManagerPort = brick.parameterManagerPort;
                        break;
                    }
                }

                if (paramManagerPort != null)
                {
                    // The model must be loaded into the port first, because SetConfigurationPM
                    // looks it up on that port by id.
                    paramManagerPort.LoadModelFromResource(modelBuffer, null);

                    SetConfigurationPM(paramManagerPort, modelId);
                }
            }
        }

        public bool SetConfigurationPM(IParametersManagerPort paramManagerPort, string modelId)
        {
            bool returnStatus = false;
            if (paramManagerPort != null)
            {
                //Chargement du modèle
                IModel model = paramManagerPort.GetModel(modelId);

                //Chargement de la configuration du modèle dans la grille
                if (model != null)
                {
                    // When the id is not found on the port, the grid is left unchanged.
                    LoadConfiguration(model);
                }
            }

            return returnStatus;
        }

        /// <summary>
        /// Empty hook that subclasses override to apply the model to their grid.
        /// </summary>
        public virtual void LoadConfiguration(IModel model)
        {
        }

       #endregion

        #region IController

        /// <summary>
        /// Each concrete presenter must provide its own request handling.
        /// </summary>
        public abstract override UiResponseMessage TreatCurrentRequest(UiRequestMessage request);

        #endregion

        #region TorriVan.Fwk.WTF.Client.Core.IPresenter

        public override bool ReleasePresenter()
        {
            // Nothing to free-up; return True
            return true;
        }

        #endregion
    }
}
