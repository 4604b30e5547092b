/*
 * Builds and splits the '|'-separated element paths used across the parameters manager, where each
 * node has the form type#id, and resolves a full attribute path to an attribute object. The small
 * static helpers work on plain strings and can nest: _GetFirstElementType and _GetFirstElementId
 * run _GetFirstNode first, so they accept either one node or a whole path. GetExistingAttribute
 * and GetAttribute take the first node as the id of a parameters manager brick registered in the
 * kernel's ElementsProvider. They hand the rest of the path to that brick's GetElement. Both
 * return null when any step fails; GetExistingAttribute also raises a debug assertion naming the
 * step.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations
{
    public sealed class ElementPath
    {
        #region Constants + variables

        #region Constantes

        #region _FuncMethodNames

        /// <summary>
        /// Récupérer le nom de la fonction
        /// </summary>
        private const string _FunctionNameGetExistingAttribute = "GetExistingAttribute";

        #endregion _FuncMethodNames

        #region _ErrorMsg
        /// <summary>
        /// Message d'erreur : attribut introuvable à partir du chemin complet
        /// </summary>
        private const string _ErrorMsgCanNotRetrieveAttributeFromFullPath = "{0}-{1} : can not retrieve the attribute with full path \"{2}\".";
        /// <summary>
        /// Message d'erreur : chemin relatif de l'attribut introuvable à partir du chemin complet
        /// </summary>
        private const string _ErrorMsgCanNotRetrieveAttributeRelativePathFromFullPath = "{0}-{1} : can not retrieve the attribute relative path from full path \"{2}\".";
        /// <summary>
        /// Message d'erreur : gestionnaire de paramètres introuvable à partir de son id
        /// </summary>
        private const string _ErrorMsgCanNotRetrieveParametersManagerFromId = "{0}-{1} : can not retrieve the parameters manager with id \"{2}\".";
        /// <summary>
        /// Message d'erreur : gestionnaire de paramètres introuvable à partir du chemin de l'attribut
        /// </summary>
        private const string _ErrorMsgCanNotRetrieveParametersManagerFromPath = "{0}-{1} : can not retrieve the parameters manager from attribute path \"{2}\".";
        #endregion _ErrorMsg

        #endregion Constantes

        #endregion Constants + variables

        #region Methods

        /// <summary>
        /// Récupérer le type du premier nœud d'un chemin complet
        /// </summary>
        /// <param name="myPath">Chemin</param>
        /// <returns>Type du nœud / string.Empty</returns>
        public static string _GetFirstElementType(string myPath)
        {
            // Stays empty when the first node has no '#' or starts with it, so a bare id or "#X"
            // gives no type.
            string retour = string.Empty;

            string firstNode = _GetFirstNode(myPath);
            // Only the first '#' counts: "CFG#C1|ATB#A1" gives first node "CFG#C1", separator
            // index 3, and the type "CFG".
            int separatorIndex = firstNode.IndexOf("#");

            if (separatorIndex > 0)
            {
                retour = firstNode.Substring(0, separatorIndex);
            }

            return retour;
        }

        /// <summary>
        /// Récupérer l'id du premier nœud d'un chemin complet
        /// </summary>
        /// <param name="myPath">Chemin</param>
        /// <returns>Id du nœud / string.Empty</returns>
        public static string _GetFirstElementId(string myPath)
        {
            string retour = string.Empty;

            string firstNode = _GetFirstNode(myPath);
            int separatorIndex = firstNode.IndexOf("#");

            // An index of 0 means the node starts with '#' and has no type, so it is treated like
            // a node without a separator.
            if (separatorIndex > 0)
            {
                int indexId = separatorIndex + 1;
                // A node ending in '#', such as "CFG#", would put the id start past the end, so
                // the id is left empty instead of calling Substring out of range.
                if (indexId < firstNode.Length)
                {
                    // Everything after the first '#' is the id, so "CFG#C1|ATB#A1" yields "C1".
                    retour = firstNode.Substring(indexId);
                }
            }

            return retour;
        }

        /// <summary>
        /// Créer un nœud à partir d'un type et d'un id
        /// </summary>
        /// <param name="elementType">Type du nœud</param>
        /// <param name="elementId">Id du nœud</param>
        /// <returns>string</returns>
        public static string _CreateNode(string elementType, string elementId)
        {
            // Inverse of _GetFirstElementType and _GetFirstElementId: ("CFG", "C1") gives
            // "CFG#C1". Neither part is checked, so an empty type gives "#C1", which those readers
            // treat as having no type and no id.
            StringBuilder retour = new StringBuilder(elementType);
            retour.Append("#");
            retour.Append(elementId);

            return retour.ToString();
        }

        /// <summary>
        /// Récupérer le premier nœud d'un chemin complet
        /// </summary>
        /// <param name="myPath">Chemin</param>
        /// <returns>Premier nœud / string.Empty</returns>
        public static string _GetFirstNode(string myPath)
        {
            string retour = string.Empty;

            // Three cases: '|' inside the string cuts before it ("MDL#M1|CFG#C1" gives "MDL#M1"),
            // no '|' returns the whole string, and a leading '|' (index 0) leaves the result
            // empty.
            int separatorIndex = myPath.IndexOf("|");
            if (separatorIndex > 0)
            {
                retour = myPath.Substring(0, separatorIndex);
            }
            else if (separatorIndex < 0)
            {
                retour = myPath;
            }

            return retour;
        }

        /// <summary>
        /// Supprimer le premier nœud d'un chemin complet
        /// </summary>
        /// <param name="myPath">Chemin</param>
        /// <returns>Chemin sans le premier nœud / string.Empty si le path ne comprenait qu'un seul nœud</returns>
        public static string _RemoveFirstNode(string myPath)
        {
            string retour = string.Empty;
            int separatorIndex = myPath.IndexOf("|");

            // Unlike _GetFirstNode, a '|' at index 0 is accepted here, so "|CFG#C1" gives
            // "CFG#C1".
            if (separatorIndex >= 0)
            {
                int indexNode = separatorIndex + 1;
                // A path with a single node, or one ending in '|', gives an empty string; callers
                // use that empty result to stop descending.
                if (indexNode < myPath.Length)
                {
                    retour = myPath.Substring(indexNode);
                }
            }

            return retour;
        }

        /// <summary>
        /// Construire un chemin à partir de plusieurs nœuds
        /// </summary>
        /// <param name="nodes">Nœuds composant le chemin</param>
        /// <returns>Chemin complet</returns>
        public static string _CreatePathFromNodes(params string[] nodes)
        {
            StringBuilder retour = new StringBuilder();

            // The last index decides where separators go: ("a", "b", "c") gives "a|b|c" with no
            // trailing '|'. An empty array makes maxIndex -1, the loop never runs, and the result
            // is empty.
            int maxIndex = nodes.Length;
            --maxIndex;
            for ( int i = 0; i <= maxIndex ; ++i )
            {
                retour.Append(nodes[i]);
                if (i < maxIndex)
                {
                    retour.Append("|");
                }
            }

            return retour.ToString();
        }

        /// <summary>
        /// Concaténer 2 morceaux de path
        /// </summary>
        /// <param name="pathStart">Début du path</param>
        /// <param name="pathEnd">Fin du path</param>
        /// <returns>Path complet</returns>
        public static string _ConcatenatePaths(string pathStart, string pathEnd)
        {
            // The '|' is always inserted, so an empty start gives "|end" and an empty end gives
            // "start|".
            StringBuilder retour = new StringBuilder(pathStart);
            retour.Append("|");
            retour.Append(pathEnd);

            return retour.ToString();
        }

        public static string _CreatePath(string parentPath, string elementType, string elementId)
        {
            // Appends one type#id node to a parent path: ("MDL#M1", "CFG", "C1") gives
            // "MDL#M1|CFG#C1". An empty parent still gets the leading '|'.
            StringBuilder retour = new StringBuilder(parentPath);
            retour.Append("|");
            retour.Append(elementType);
            retour.Append("#");
            retour.Append(elementId);

            return retour.ToString();
        }

        public static IAttribute GetExistingAttribute(string attributeFullPath, ArchitectureLayer.Architecture.IKernel kernel)
        {
            IAttribute retour = null;

            // Every lookup below goes through this provider; the containment check further down
            // reads it again from the kernel, so both reach the same provider.
            ArchitectureLayer.Architecture.ElementsProvider.ElementsProvider elementsProvider = kernel.ElementsProvider;

            // The whole first node, '#' included, is used as the brick id; it is not split into
            // type and id.
            string parametersManagerId = _GetFirstNode(attributeFullPath);
            bool hasValue = !string.IsNullOrEmpty(parametersManagerId);
            if (hasValue)
            {
                // Checked before GetElement so that an unknown id ends in the debug failure below
                // and a null result.
                bool containsParametersManager = kernel.ElementsProvider.ContainsElement(parametersManagerId);
                if (containsParametersManager)
                {
                    Architecture.ParametersManagerBrick parametersManager = elementsProvider.GetElement<Architecture.ParametersManagerBrick>(parametersManagerId);
                    if (parametersManager != null)
                    {
                        // The remainder is relative to the brick: "PM1|MDL#M1|CFG#C1|ATB#A1" sends
                        // "MDL#M1|CFG#C1|ATB#A1" to GetElement.
                        string attributePath = _RemoveFirstNode(attributeFullPath);
                        hasValue = !string.IsNullOrEmpty(attributePath);
                        if (hasValue)
                        {
                            // The 'as' cast turns an element of another kind into null, which the
                            // assertion on the next line then reports.
                            retour = parametersManager.GetElement(attributePath) as IAttribute;
                            Debug.Assert(retour != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveAttributeFromFullPath, typeof(ElementPath).FullName, _FunctionNameGetExistingAttribute, attributeFullPath));
                        }
                        else
                        {
                            Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveAttributeRelativePathFromFullPath, typeof(ElementPath).FullName, _FunctionNameGetExistingAttribute, attributeFullPath));
                        }
                    }
                    else
                    {
                        Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveParametersManagerFromId, typeof(ElementPath).FullName, _FunctionNameGetExistingAttribute, parametersManagerId));
                    }
                }
                else
                {
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveParametersManagerFromId, typeof(ElementPath).FullName, _FunctionNameGetExistingAttribute, parametersManagerId));
                }
            }
            else
            {
                // Reached for an empty path or one starting with '|', since _GetFirstNode then
                // gives an empty brick id.
                Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveParametersManagerFromPath, typeof(ElementPath).FullName, _FunctionNameGetExistingAttribute, attributeFullPath));
            }

            return retour;
        }
        public static IAttribute GetAttribute(string attributeFullPath, ArchitectureLayer.Architecture.IKernel kernel)
        {
            // Same lookup chain as GetExistingAttribute, but every failure ends silently in a null
            // result. Callers use it when the attribute may legitimately be absent.
            IAttribute retour = null;

            ArchitectureLayer.Architecture.ElementsProvider.ElementsProvider elementsProvider = kernel.ElementsProvider;

            string parametersManagerId = _GetFirstNode(attributeFullPath);
            bool hasValue = !string.IsNullOrEmpty(parametersManagerId);
            if (hasValue)
            {
                bool containsParametersManager = elementsProvider.ContainsElement(parametersManagerId);
                if (containsParametersManager)
                {
                    Architecture.ParametersManagerBrick parametersManager = elementsProvider.GetElement<Architecture.ParametersManagerBrick>(parametersManagerId);
                    if (parametersManager != null)
                    {
                        string attributePath = _RemoveFirstNode(attributeFullPath);
                        hasValue = !string.IsNullOrEmpty(attributePath);
                        if (hasValue)
                        {
                            retour = parametersManager.GetElement(attributePath) as IAttribute;
                        }
                    }
                }
            }

            return retour;
        }

        #endregion Methods
    }
}
