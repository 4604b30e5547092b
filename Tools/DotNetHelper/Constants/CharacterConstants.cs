namespace Tools.DotNetHelper.Constants
{
    public static class CharacterConstants
    {
        /// <summary>Separator of the nodes of an element path.</summary>
        public const string _CHARACTER_VERTICAL_LINE = "|";
    }
}
