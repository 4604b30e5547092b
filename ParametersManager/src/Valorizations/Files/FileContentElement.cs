using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;

namespace ParametersManager.Valorizations.Files
{
    /// <summary>
    /// File content is composed with a sequence content descriptor.
    /// </summary>
    public sealed class FileContentElement
    {
        #region Constructor

        /// <summary>
        /// Default constructor of file content element.
        /// </summary>
        /// <param name="referencedAtt">Reference attribute.</param>
        /// <param name="groupReference">Reference group.</param>
        /// <param name="parent">Parent configuration.</param>
        public FileContentElement(IAttribute referencedAtt, IGroup groupReference, IConfiguration parent)
        {
            // No argument is checked for null, and each getter returns exactly what was passed in.
            attribute = referencedAtt;
            this.groupReference = groupReference;
            this.parent = parent;
        }

        #endregion Constructor

        #region Getters

        /// <summary>
        /// Get the attribute referenced by this index.
        /// </summary>
        /// <returns>The attribute.</returns>
        public IAttribute GetAttribute()
        {
            return attribute;
        }

        /// <summary>
        /// Get the parent configuration.
        /// </summary>
        /// <returns>The configuration parent reference.</returns>
        public IConfiguration GetParentConfiguration()
        {
            return parent;
        }

        /// <summary>
        /// get the parent group.
        /// </summary>
        /// <returns>The group containing the attribute.</returns>
        public IGroup GetParentGroup()
        {
            return groupReference;
        }
        #endregion Getters

        #region Fields
        IAttribute attribute;
        IGroup groupReference;
        IConfiguration parent;
        #endregion Fields
    }
}
