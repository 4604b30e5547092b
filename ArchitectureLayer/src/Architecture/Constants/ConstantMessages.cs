namespace ArchitectureLayer.Architecture.Constants
{
    /// <summary>
    /// Classe qui rassemble les constantes string de l'archi.
    /// </summary>
    class ConstantMessages
    {
        /// <summary>
        /// Arguement à l'index 1.
        /// </summary>
        public const string _MESSAGE_ARG1 = "%1";

        /// <summary>
        /// Arguement à l'index 2.
        /// </summary>
        public const string _MESSAGE_ARG2 = "%2";

        /// <summary>
        /// Arguement à l'index 3.
        /// </summary>
        public const string _MESSAGE_ARG3 = "%3";

        /// <summary>
        /// Arguement à l'index 4.
        /// </summary>
        public const string _MESSAGE_ARG4 = "%4";

        /// <summary>
        /// Arguement à l'index 5.
        /// </summary>
        public const string _MESSAGE_ARG5 = "%5";

        /// <summary>
        /// Arguement à l'index 6.
        /// </summary>
        public const string _MESSAGE_ARG6 = "%6";

        /// <summary>
        /// Arguement à l'index 7.
        /// </summary>
        public const string _MESSAGE_ARG7 = "%7";

        /// <summary>
        /// Arguement à l'index 8.
        /// </summary>
        public const string _MESSAGE_ARG8 = "%8";

        /// <summary>
        /// Arguement à l'index 9.
        /// </summary>
        public const string _MESSAGE_ARG9 = "%9";


    }
}
