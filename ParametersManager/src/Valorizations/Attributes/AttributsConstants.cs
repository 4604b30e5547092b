namespace ParametersManager.Valorizations.Attributes
{
    #region Attributs Constants Class
    /// <summary>
    /// Regroupe les valeurs utilisées en tant que séparateurs ou marqueurs
    /// dans les attributs et leurs ranges.
    /// </summary>
    public class AttributsConstants
    {


        /// <summary>
        /// Caractère indiquant qu'un range est un range de valeurs autorisées (+)
        /// </summary>
        public const char RANGE_ALLOWED = '+';
        /// <summary>
        /// Caractère indiquant qu'un range est un range de valeurs interdites (-)
        /// </summary>
        public const char RANGE_FORBIDDEN = '-';
        /// <summary>
        /// Caractère indiquand le début d'un range
        /// </summary>
        public const char RANGE_RANGEVALUES_START = '[';
        /// <summary>
        /// Caractère indiquand la fin d'un range
        /// </summary>
        public const char RANGE_RANGEVALUES_END = ']';
        /// <summary>
        /// Caractère indiquand le début d'un ensemble de valeurs
        /// </summary>
        public const char RANGE_SETVALUES_START = '{';
        /// <summary>
        /// Caractère indiquand la fin d'un ensemble de valeurs
        /// </summary>
        public const char RANGE_SETVALUES_END = '}';
        /// <summary>
        /// Caractère séparateur d'éléments dans un range ou dans
        /// un ensemble de valeurs
        /// </summary>
        public static char[] rangeValueSep = { ';' };
        /// <summary>
        /// Caractère séparateur d'éléments dans un range ou dans
        /// un ensemble de valeurs
        /// </summary>
        public static char[] setValueSep = { '§' };

        /// <summary>
        /// Identifiant du service des paramètres
        /// </summary>
        public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

    }
    #endregion

}
