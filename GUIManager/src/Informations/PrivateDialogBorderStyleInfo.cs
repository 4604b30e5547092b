/*
 * Publishes whether a private dialog draws its border, as the string "true" or "false", through
 * the base information's change notification. The constructor publishes the bordered value at
 * once, and DisplayBorderStyle publishes again only when the value actually changes.
 */
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Informations;

namespace GUIManager.Informations
{
    public class PrivateDialogBorderStyleInfo : Information
    {
        #region Constants
        public const string BORDERED_VALUE = "true";
        public const string BORDERLESS_VALUE = "false";
        private const string INFORMATION_ID = "PrivateDialogBorderStyle";
        #endregion

        #region Fields
        /// <summary>
        /// Starts bordered, so the constructor's first notification reports "true".
        /// </summary>
        private string currentBorderStyle = BORDERED_VALUE;
        #endregion

        #region Constructor
        public PrivateDialogBorderStyleInfo(IArchitectureElement informationOwner)
            : base(INFORMATION_ID, informationOwner, InformationVisibility.information_public)
        {
            //On met à jour les attributs 
            base.NotifyInformationChanged(this.currentBorderStyle);
        }
        #endregion

        /// <summary>
        /// Maps true to BORDERED_VALUE and false to BORDERLESS_VALUE; repeating the same value
        /// notifies only once, e.g. false followed by false sends a single "false".
        /// </summary>
        public void DisplayBorderStyle(bool newValue)
        {
            bool updateValue = false;
            if (newValue == true)
            {
                if (this.currentBorderStyle != BORDERED_VALUE)
                {
                    updateValue = true;
                    this.currentBorderStyle = BORDERED_VALUE;
                }
            }
            else
            {
                if (this.currentBorderStyle != BORDERLESS_VALUE)
                {
                    updateValue = true;
                    this.currentBorderStyle = BORDERLESS_VALUE;
                }
            }

            if (updateValue)
            {
                Debug.WriteLine("PrivateDialogBorderStyleInfo : " + this.currentBorderStyle);
                //notification de la nouvelle valeur
                base.NotifyInformationChanged(this.currentBorderStyle);
            }
        }

    }
}
