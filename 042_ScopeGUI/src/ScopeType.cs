namespace ScopeGUI 
{
    #region Using Directives

    #endregion

    /// <summary>
    /// Représente tous les types de scope
    /// </summary>
    public enum ScopeType 
    {
        /// <summary>
        /// Non traité      
        /// </summary>
        None = -1,
        
        /// <summary>
        /// Scope Slow
        /// </summary>
        SlowScope,

        /// <summary>
        /// Scope Fast
        /// </summary>
        FastScope,

        // The scope panel's names: the slow scope's rolling trace, the fast scope's captured block.
        SLOW = SlowScope,
        FAST = FastScope,
        SpectrumView = SlowScope,
        ConceptualDataView = FastScope
    }
}
