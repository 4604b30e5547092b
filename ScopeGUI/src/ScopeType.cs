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
        FastScope
    }
}
