/*
 * Groups shared constant values: layout limits given as width fractions and a minimum height, key
 * strings, and small integer values.
 */
namespace ScopePanel.CommonControls
{
    class ScopeConstants
    {
        #region Members

        /// <summary>
        /// These are fractions between 0 and 1 rather than pixel counts, unlike the integer height
        /// below.
        /// </summary>
        public const double _MinSettingPanelWidthRatio = 0.2;
        public const double _MinTracePanelWidthRatio = 0.65;
        public const int _MinWidgetHeight = 80;
        
        public const string LABEL = "Label";
        public const string VALUE = "Value";
        public const string ID = "Id";

        public const int Number_0 = 0;
        public const int Number_1 = 1;
        public const int Number_2 = 2;
        #endregion Members


    }
}
