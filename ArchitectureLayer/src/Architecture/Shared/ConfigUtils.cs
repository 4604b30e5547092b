using System;
using System.Xml;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Globalization;

namespace ArchitectureLayer.Architecture.Shared
{
    /// <summary>
    /// Reads settings from an assembly's own .config file, bypassing the process configuration.
    /// </summary>
    public class ConfigUtils
    {
        /// <summary>
        /// recupere les parametres definis pour l'assembly en cours
        /// fonction de base non accesible depuis la Toolbox car l'assembly du .exe est utilise en interne
        /// </summary>
        public static KeyValueConfigurationCollection GetAssemblySettings(string assemblyPath)
        {
            // On commence d'abord a remplir la section d'info via le fichier (si existe) dont le nom est celui de l'assembly + .config
            KeyValueConfigurationCollection assemblySetting = new KeyValueConfigurationCollection();

            XmlDocument xdoc = new XmlDocument();
            try
            {
                // OpenExeConfiguration resolves the config file from assemblyPath (path +
                // ".config"); Load throws FileNotFoundException if it is absent.
                Configuration localConfiguration = ConfigurationManager.OpenExeConfiguration(assemblyPath);
                // XML errors other than the two caught below propagate to the caller.
                xdoc.Load(localConfiguration.FilePath);
            }
            catch (ConfigurationErrorsException)
            {
                // Si la configuration locale n'existe pas, on ne plante pas : le DTModule peut ne pas deifner de fichier de config
                return null;
            }
            catch (FileNotFoundException)
            {
                // Si la configuration locale n'existe pas, on ne plante pas : le DTModule peut ne pas deifner de fichier de config
                return null;
            }

            // Les sections ou l'on peut definir des parametres...
            string[] tabToFind = { "appSettings", "userSettings" };

            foreach (string sectionTag in tabToFind)
            {
                // Matches the section at any depth under configuration; only the first match of
                // each tag is read.
                XmlNode foundNode = xdoc.SelectSingleNode("//configuration//" + sectionTag);
                if (foundNode != null)
                {
                    if (foundNode.HasChildNodes)
                    {
                        // Add elements directly in the section are read, as are grandchildren: the
                        // setting elements under a settings group, or add elements nested one
                        // level deeper.
                        foreach (XmlNode aNode in foundNode.ChildNodes)
                        {
                            if (String.Compare(aNode.Name, "add", true) == 0 && aNode.Attributes != null && aNode.Attributes.Count > 1)
                            {
                                assemblySetting.Add(aNode.Attributes[0].Value, aNode.Attributes[1].Value);
                            }
                            if (aNode.HasChildNodes)
                            {
                                foreach (XmlNode childNode in aNode.ChildNodes)
                                {
                                    if (childNode != null)
                                    {
                                        // Cas (userSettings) ou le setting est defini par son nom (qui est une propriete d'application car derive de ApplicationSettingsSection), 
                                        // la valeur etant alors encapsulee par un element fils du element de nom le nom du setting
                                        /*
												<userSettings>
													<DTService12.Properties.Settings>
														<setting name="DTParameter1" serializeAs="String">
														<value>DTParameter1</value>
														</setting>
														<setting name="DTParameter2" serializeAs="String">
														<value>DTParameter2</value>
														</setting>
														<setting name="DTParameter3" serializeAs="String">
														<value>DTParameter3</value>
														</setting>
													</DTService12.Properties.Settings>
												 </userSettings>
											   */
                                        if (String.Compare(childNode.Name, "setting", true) == 0)
                                        {
                                            if (childNode.Attributes.Count > 0)
                                            {
                                                // Takes the first attribute as the key whatever its
                                                // name, so the name attribute must be listed first;
                                                // a duplicate key raises an error from the
                                                // collection.
                                                assemblySetting.Add(childNode.Attributes[0].Value, childNode.InnerText);
                                            }
                                        }
                                            // Cas (appSettings) ou le setting est definit directement dans la section
                                            /*
												<appSettings>
												<add key="DTParameter1" value="DTParameter1" />
												<add key="DTParameter2" value="DTParameter2" />
												<add key="DTParameter3" value="DTParameter3" />
														<add key="DTParameter4" value="DTParameter4" />
														<add key="DTParameter5" value="DTParameter5" />

												</appSettings>
                
											 */
                                        else if ((String.Compare(childNode.Name, "add", true) == 0))
                                        {
                                            if (childNode.Attributes.Count > 1)
                                            {
                                                // Relies on attribute order: first is the key,
                                                // second the value.
                                                assemblySetting.Add(childNode.Attributes[0].Value, childNode.Attributes[1].Value);
                                            }
                                        }
                                    } // end childNode != null
                                } // end foreach
                            }
                        }
                    }
                }
            }

            // Renvoie le resultat
            return assemblySetting;
        }

        /// <summary>
        /// Returns the default when the file is missing or the key is absent; an unreadable file
        /// still throws.
        /// </summary>
        public static string GetAssemblySettingOrDefault(string assemblyPath, string assemblySettingKey, string assemblySettingDefaultValue)
        {
            string assemblySettingValue = assemblySettingDefaultValue;

            KeyValueConfigurationCollection applicationSetting = ConfigUtils.GetAssemblySettings(assemblyPath);
            if (applicationSetting != null)
            {
                KeyValueConfigurationElement foundValue = applicationSetting[assemblySettingKey];

                if (foundValue != null)
                    assemblySettingValue = foundValue.Value;
            }

            return assemblySettingValue;
        }

        /// <summary>
        /// returns the DT threading model defined in the RuntimeFrame assembly's config file, or the default value.
        /// </summary>
        public static string GetDTMThreadingModel()
        {
            string DTMThreadingModel = "sharedThread";
            string currentLocation = string.Empty;
            
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly asm in assemblies)
            {
                try
                {
                    // Dynamic assemblies throw on Location, so those are skipped rather than
                    // aborting the scan.
                    if (asm.Location.EndsWith(@"RuntimeFrame.dll", true, CultureInfo.InvariantCulture))
                    {
                        currentLocation = asm.Location;
                        break;
                    }
                }
                catch
                {
                    continue;
                }
            }
            if (!string.IsNullOrEmpty(currentLocation))
            {
                // Without a loaded RuntimeFrame.dll the default "sharedThread" is kept.
                DTMThreadingModel = GetAssemblySettingOrDefault(currentLocation, "DTMThreadingModel", "sharedThread");
            }

            return DTMThreadingModel;
        }
    }   // end class
}
