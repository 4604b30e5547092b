/*
 * Records whether XML schema validation reported a failure: the base handler raises a debug
 * assertion for each validation event and clears IsValid.
 */
using System.Diagnostics;
using System.Globalization;

namespace Tools.Xml
{
	public class ValidationEventHandlerState
	{
		protected const string _ErrorMessage = "An xml validation has failed.\nUser message : {0}\nException message : {1}";

		private string userMessage;
		protected bool isValid;

        public virtual System.Xml.Schema.ValidationEventHandler ValidationEventHandler
        {
            get
            {
                // Reading this property resets the state to valid, so fetch the handler once
                // before a validation pass; fetching it again afterwards discards an earlier
                // failure.
                isValid = true;
                return InternalValidationEventHandler;
            }
        }
		public bool IsValid { get { return isValid; } }
		public string UserMessage { get { return userMessage; } set { userMessage = value; } }

		protected virtual void InternalValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs eventArguments)
		{
			Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMessage, userMessage, eventArguments.Message));
			isValid = false;
		}
	}
}
