namespace Localization.Dtm.Config
{
    public static class Config
    {
        /// <summary>
        /// Name of the category that indicates an enum definition
        /// </summary>
        public const string CATEGORY_DRIVE_VALUE = "Drive";

        /// <summary>
        /// Name of the property defining the category of the parameter
        /// </summary>
        public const string CATEGORY_PROP = "Category";

        /// <summary>
        /// Name of the property indicating the description of a parameter
        /// </summary>
        public const string DESCR_PROP = "Description";

        /// <summary>
        /// Name of the property indicating if the value of the property shall be localized
        /// </summary>
        public const string LOCALIZABLE_PROP = "IsLocalizable";




        /// <summary>
        /// Marker string placed in resource names to separate the filter part.
        /// </summary>
        public const string RES_DELIMITER = "_ResourceFilter_";
        /// <summary>
        /// Language folder fragments include both backslashes, so they match only as whole path
        /// segments; Chinese has two folder spellings.
        /// </summary>
        public const string LANG_CHINOIS = "\\zh-chs\\";

        public const string LANG_CHINOIS2 = "\\zh\\";

        public const string LANG_DIRECTORY = "\\lang\\";

        public const string LANG_ENGLISH = "\\en\\";

        public const string LANG_FRENCH = "\\fr\\";

        public const string LANG_GERMAN = "\\de\\";
        public const string LANG_ITALIAN = "\\it\\";

        public const string LANG_SPANISH = "\\es\\";










        /// <summary>
        /// Prefix used to mark a value that has no definition.
        /// </summary>
        public const string NOT_DEFINE = "not_Def_";


        public const string DRIVE_PARAMETER = "Drive Parameter";
    }
}
