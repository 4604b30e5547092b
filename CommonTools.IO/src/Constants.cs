namespace CommonTools.IO
{
    /// <summary>
    /// Constants class. This class contains all the constants exposed.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Removed as a whole from a path inside the data folder, before separators are converted,
        /// so it only matches backslash-separated input.
        /// </summary>
        public const string ExtraDataParameterModel = @"\ExtraDataParameterModel\..";

        public const string ParameterModel = @"\ParameterModel\..";

        public const string Data = "data";

        /// <summary>
        /// Removed from normalized paths so that archive entry names are relative to the data
        /// folder, as in "data/x.xml" becoming "x.xml".
        /// </summary>
        public const string DatawithEscChar = Data + "/";
        public const string CharFrontSlash = "/.";
        public const string CharBackSlash = "\\";       
    }
}
