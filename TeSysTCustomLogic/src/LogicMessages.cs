using System;

namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Static class containing message templates to be displayed in message boxes.
	/// </summary>
	public sealed class LogicMessages
	{
		#region Private members

		/// <summary>
		/// Private constructor to prevent creation of instances.
		/// </summary>
		private LogicMessages()
		{
		}

        /// <summary>
		/// Method sets the texts depending on the culture
		/// </summary>
		private void resService_CultureChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Logic Message when Logic Id missing.
		/// </summary>
		public static string Logic_ID_Missing = " Not a valid logic file, LOGIC_ID must be the first valid instruction in the file."; 

		/// <summary>
		/// Logic Message when Is Raeserved
		/// </summary>
        public static string Reserved_Logic_ID = " Logic_ID from 1-255 are Reserved, please use Logic ID from 256-511";

		/// <summary>
		/// Logic Message when Invalid Logic Id
		/// </summary>
        public static string MismatchLogic_ID = " 'Logic_ID' does not match with current 'Motor operating mode',\n please set 'Motor operating mode'"; 
		
		/// <summary>
		/// Logic Message when Invalid Logic Id
		/// </summary>
        public static string Invalid_Logic_ID = " Invalid Logic_ID, please use Logic ID ranging from 100-65535";

		/// <summary>
		/// Logic Message when Invalid Statement is Found
		/// </summary>
		public static string Invalid_Statement = " Invalid Logic Statement format should be Mnemonic, Arg1, Arg2 ...";

		/// <summary>
		/// Logic Message when Unknown Mnemonic is Found
		/// </summary>
		public static string Unknown_Mnemonic = " Unknown Mnemonic";

		/// <summary>
		/// Logic Message when Invalid number of arguments are Found.
		/// </summary>
		public static string InvalidNumberOfArguments = " Invalid Number of Arguments";

		/// <summary>
		/// Logic Message when Argument out of range for the function
		/// </summary>
		public static string ArgumentOutOfRange = " Argument is out of range, ";

		/// <summary>
		/// Logic Message when Empty Code Block is Found
		/// </summary>
		public static string EmptyCodeBlock = " Empty Code Block";
                /// <summary>
		/// Logic Message when Empty Custom Logic File is Found
		/// </summary>
                public static readonly string EmptyLogicFile = " The Logic file is empty";

                /// <summary>
		/// Logic Message When Compile Path Error
		/// </summary>
                public static readonly string CompilePathError = "The Selected custom logic {0} file is not compiled. The current compiled Pcode belongs to {1} file. Either select {1} file compiled one or recompile the selected {0} file."; 

                /// <summary>
		/// Logic Message When Logic File Modified
		/// </summary>
                public static readonly string Modified = "The selected logic file is modified. Do you want to recompile and then download ?";
                
                /// <summary>
		/// Logic Message When MismatchCustomerID
		/// </summary>
                public static readonly string MismatchCustomerID = "The given Logic ID is already available in the device. Please change the Logic ID and recompile to download."; 

                /// <summary>
		/// Logic Message When Compile Error
		/// </summary>
                public static readonly string CompileError = "A valid Custom Logic file must be compiled before sending to device";

                /// <summary>
		/// Logic Message when The Logic Program Download Title
		/// </summary>
                public static readonly string LogicPdownloadTitle = "Logic Program Download"; 

                /// <summary>
		/// Logic Message when Invalid Logic Dialog Message
		/// </summary>        
                public static readonly string InvalidLogicDialogMsg = "Not a valid logic file or empty logic file."; 

                /// <summary>
		/// Logic Messages when The Logic Program Save As Title
		/// </summary>
                public static readonly string LogicPSaveAsTitle = "Logic Program Save As"; 

		#endregion
	}
}
