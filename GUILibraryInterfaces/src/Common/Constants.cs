/*
 * Shared names and values: the view base type, the property-grid category names, the action id
 * separator and service tags, and _HHID with its delimiter.
 */
using System;
using GUILibraryInterfaces.BaseClassContainer;

namespace GUILibraryInterfaces.Common
{
	public class Constants
	{
		public static readonly Type _TYPE_OF_VIEW = typeof(GUILibraryInterfaces.BaseClassContainer.PanelContainer);

		public const string PS_PROPERTIES_CATEGORY_NAME = "PSProperties";
		public const string PS_SETTINGS_CATEGORY_NAME = "PSSettings";
		public const string PS_ACTIONS_CATEGORY_NAME = "PSActions";
		public const string PS_MISCELEANEOUS_CATEGORY_NAME = "PSMisceleaneous";

		/// <summary>
		/// The same character that splits the service ids in the ActionProperty descriptions, as in
		/// service1#arg1#arg2.
		/// </summary>
		public const char SEPARATOR_ACTION_ID = '#';
		public const int ACTION_PARAMETERS_NUMBER = 1;
		public const string SYNCHRONOUS_SERVICE_TAG = "SYNC";
		public const string SINGLE_ASYNCHRONOUS_SERVICE_TAG = "ASYNC";
		public const string LOOP_ASYNCHRONOUS_SERVICE_TAG = "ASYNCLOOP";

		public const string _HHID = "HHID";
		public const char _HHID_DELIMITER = ';';
	}
}
