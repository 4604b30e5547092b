 /*
  * Carries an immutable event payload naming a parameter by path and model, together with its new
  * value as text. All three strings are set once by the constructor and only read afterwards.
  */
 namespace ScopePanel.CommonControls
{
    using System;

    public class ParameterEventArgs : EventArgs
    {
        #region Members

        private readonly string parameterPath;
        private readonly string parameterValue;
        private readonly string parameterModel;

        #endregion Members

        #region Constructors

        /// <summary>
        /// The argument order is path, model, value, which differs from the order of the fields and
        /// properties. Nulls are stored as given.
        /// </summary>
        public ParameterEventArgs(string parameterPath, string parameterModel, string value)
        {
            this.parameterPath = parameterPath;
            this.parameterModel = parameterModel;
            this.parameterValue = value;
        }

        #endregion Constructors

        #region Public Properties

        public string ParameterPath
        {
            get { return this.parameterPath; }
        }

        public string ParameterValue
        {
            get { return this.parameterValue; }
        }
        public string ParameterModel
        {
            get { return this.parameterModel; }
        }
		#endregion Public Properties
    }
}
