namespace ScopeGUI 
{
    #region Using Directives

    using global::ParametersManager.Descriptors.DataTypes;

    #endregion

    /// <summary>
    /// Exposition d'une valeur liée à un paramètre
    /// </summary>
    public interface IParameterInfo 
    {       
        /// <summary>
        /// Accesseur en lecture/écriture sur l'Id
        /// </summary>
        string Id { get; set; }
       
        /// <summary>
        /// Accesseur lecture uniquement sur le DisplayValue de paramètre
        /// </summary>
        string DisplayValue { get; }
       
        /// <summary>
        /// Accesseur lecture uniquement sur le type de donnée
        /// </summary>
        IDataType DataType { get; }
       
        /// <summary>
        /// LongLabel
        /// </summary>
        string LongLabel { get; }
       
        /// <summary>
        /// Accesseur en lecture/écriture sur le DeviceName
        /// </summary>
        string DeviceName { get; set; }
       
        /// <summary>
        /// Accesseur lecture uniquement sur le Path
        /// </summary>
        string Path { get; }
       
        /// <summary>
        /// Accesseur en lecture/écriture sur le Tooltip
        /// </summary>
        string Tooltip { get; set; }
       
         /// <summary>
        /// Accesseur lecture uniquement sur le Unit de paramètre
        /// </summary>
        string Unit { get; }

        #region public abstract methodes
        /// <summary>
        /// Récupérer le libellé à partir du parameterName et si le parameter est vecteur alors on va chercher
        /// le nom utilisateur attaché au vecteur pour illustrer le parametre concerné
        /// </summary>               
        /// <param name="itemIndex">index du vecteur</param>
        /// <returns>Le libellé du paramètre</returns>
        string ParameterCaption(int itemIndex);
        #endregion
    }
}
