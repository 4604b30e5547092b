namespace CommonDomain.WizardManager.Common
{
    /// <summary>
    /// Types of action component
    /// </summary>
    public enum PAGEACTION { Next = 0, Previous };

    /// <summary>
    /// Types of action that calls event OnActionExecuted
    /// </summary>
    public enum ACTIONTYPE
    {
        /// <summary>
        /// Init is -1 so that Cancel keeps the value 0 and the later members follow from 1.
        /// </summary>
        Init = -1,
        Cancel = 0,
        Next,
        Back,
        Finish,
        Help
    }

    /// <summary>
    /// Type of the page
    /// </summary>
    public enum PAGETYPE
    {
        /// <summary>
        /// None is 0 and is the default for an unset or unrecognised page type.
        /// </summary>
        None = 0,
        Initial,
        Central,
        Terminal
    }

    /// <summary>
    /// Types of navigators for the help file
    /// </summary>
    public enum HELPNAVIGATOR
    {
        /// <summary>
        /// Member order sets the numeric values, so AssociateIndex is the default value of the
        /// type.
        /// </summary>
        AssociateIndex,
        Find,
        Index,
        KeywordIndex,
        TableOfContents,
        Topic,
        TopicId
    }
}
