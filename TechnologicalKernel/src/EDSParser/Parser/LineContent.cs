namespace EDSParser.Parser
{
    /// <summary>
    /// Container for the content of a line.
    /// </summary>
    internal class LineContent
    {
        /// <summary>
        /// isNewSection is true when the raw line begins with '['.
        /// </summary>
        public bool isNewSection;
        public string lineContent;
        public LineContent(bool isNewSection, string lineContent)
        {
            this.isNewSection = isNewSection;
            this.lineContent = lineContent;
        }
    }
}
