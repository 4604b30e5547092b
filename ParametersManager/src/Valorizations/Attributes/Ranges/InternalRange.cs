/*
 * Holds the allowed and the forbidden value ranges as two lists of IValueRange. Both lists are
 * created on first read, so a getter never returns null, even after a setter has been given null.
 */
namespace ParametersManager.Valorizations.Attributes.Ranges
{
    using System.Collections.Generic;

    public sealed class InternalRange
    {
        private List<IValueRange> allowedValues = null;

        private List<IValueRange> forbiddenValues = null;

        #region Public Properties

        public List<IValueRange> AllowedValues
        {
            get
            {
                if (allowedValues == null)
                {
                    allowedValues = new List<IValueRange>();
                }
                return allowedValues;
            }
            set
            {
                allowedValues = value;
            }
        }

        public List<IValueRange> ForbiddenValues
        {
            get
            {
                if (forbiddenValues == null)
                {
                    forbiddenValues = new List<IValueRange>();
                }
                return forbiddenValues;
            }
            set
            {
                forbiddenValues = value;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Créer un InternalRange identique à celui en cours.
        /// </summary>
        /// <returns>Will return the clone of this InternalRange.</returns>
        public InternalRange Clone()
        {
            // The clone gets its own lists, so adding or removing entries on one side does not
            // affect the other, but the IValueRange objects themselves are shared. A list never
            // read in the original stays null in the clone until its first read.
            InternalRange clone = new InternalRange();
            if (this.allowedValues != null)
            {
                clone.allowedValues = new List<IValueRange>(this.allowedValues);
            }
            if (this.forbiddenValues != null)
            {
                clone.forbiddenValues = new List<IValueRange>(this.forbiddenValues);
            }
            return clone;
        }
        #endregion
    }
}
