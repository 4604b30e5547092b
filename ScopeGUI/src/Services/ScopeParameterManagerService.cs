using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using ArchitectureLayer.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ScopeGUI.Services
{
	/// <summary>
	/// Wrapper class for the services of the PM
	/// </summary>
	public partial class ScopeParameterManagerService : IDisposable
	{
		/// <summary>
		/// Key passed as the first argument of every call into the execute service, so each request
		/// reaches the parameter manager services handler.
		/// </summary>
		public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

		private readonly IKernel kernel;
		private readonly GetServicesManagerExecuteInternalService m_GetExecuteInternalService;
		private ServicesManagerExecuteInternalService m_ExecuteInternalService;
		/// <summary>
		/// Reentrancy guard for WriteEditModeValueOfEditionAttribute; set while a write is in
		/// progress on this thread.
		/// </summary>
		private bool m_isInWriteEditModeValueOfEditionAttribute;

		public ScopeParameterManagerService( IKernel kernel )
		{
			this.kernel = kernel;
			// Only the delegate is stored here; the service itself is resolved lazily on first use
			// through ExecuteInternalService.
			m_GetExecuteInternalService = GetServicesManagerExecuteInternalService;
		}

		private ServicesManagerExecuteInternalService ExecuteInternalService
		{
			get
			{
				// Resolved once and cached; if the getter returns null it is retried on the next
				// access, so callers must treat null as "services not available".
				if( m_ExecuteInternalService == null )
				{
					if( m_GetExecuteInternalService != null )
					{
						m_ExecuteInternalService = m_GetExecuteInternalService();
					}
				}
				return m_ExecuteInternalService;
			}
		}

		/// <summary>
		/// For the attribute <paramref name="editAttrib"/>, returns the displayMode value which corresponds
		/// to the OEM editMode value <paramref name="rawValue"/>,
		/// if it succeeds.
		/// Otherwise returns the default displayMode value <paramref name="displayValue"/>.
		/// Note: this method is used to update the displayMode of generic editable parameters
		/// on the target.
		/// </summary>
		public string GetDisplayModeValueFromRawValue( IAttribute editAttrib, string displayValue, string rawValue )
		{
			// Falls back to the caller's display value when the service is absent, throws, or
			// returns an empty array.
			string retVal = displayValue;
			if( ExecuteInternalService != null )
			{
				object[] parameters;

				try
				{
					parameters = ExecuteInternalService( PARAMETERS_MANAGER_SERVICES_ID,
					                                     new object[] { PMServicesType.GetDisplayModeValueFromRawValue, editAttrib, rawValue } );
				}
				catch
				{
					parameters = null;
				}

				if( ( parameters != null ) && ( parameters.Length > 0 ) )
				{
					// The first element is assumed to be a string; a non-string result throws
					// InvalidCastException, which is not caught here.
					retVal = (string)parameters[ 0 ];
				}
			}
			return retVal;
		}


		/// <summary>
		/// Returns the displayMode value string for the "display" attribute <paramref name="displayAttribute"/>,
		/// if the PM services are affected.
		/// Otherwise returns the "as displayed" value of <paramref name="displayAttribute"/>.
		/// </summary>
		public string GetDisplayModeValueOfDisplayAttribute( IAttribute displayAttribute )
		{
			// Computed before the service call so there is always a value to return when the
			// service gives none.
			string retVal = displayAttribute.AsDisplayedValue();

			if( ExecuteInternalService != null )
			{
				object[] parameters;

				try
				{
					parameters = ExecuteInternalService( PARAMETERS_MANAGER_SERVICES_ID,
					                                     new object[] { PMServicesType.GetDisplayModeValueOfAttribute, displayAttribute } );
				}
				catch
				{
					parameters = null;
				}

				if( ( parameters != null ) && ( parameters.Length > 0 ) )
				{
					retVal = (string)parameters[ 0 ];
				}
			}

			return retVal;
		}

		/// <summary>
		/// Get a edition attribute value just incremented or decremented
		/// </summary>
		/// <param name="editAttrib">Edition attribute for which the value is to be computed</param>
		/// <param name="oldEditModeValue">Old attribute value</param>
		/// <param name="increment">True to increment the attribute value, false to decrement it</param>
		/// <returns>The new attribute value</returns>
		public string GetEditModeIncDecrementedValue( IAttribute editAttrib, string oldEditModeValue, bool increment )
		{
			// Unlike the other getters there is no fallback: an unavailable or failing service
			// yields an empty string rather than the old value.
			string retVal = String.Empty;

			if( ExecuteInternalService != null )
			{
				object[] parameters;

				try
				{
					// The same argument layout is used for both directions; only the service type
					// selects increment or decrement.
					if( increment )
					{
						parameters = ExecuteInternalService( PARAMETERS_MANAGER_SERVICES_ID,
						                                     new object[] { PMServicesType.GetEditModeIncrementedValue, editAttrib, oldEditModeValue } );
					}
					else
					{
						parameters = ExecuteInternalService( PARAMETERS_MANAGER_SERVICES_ID,
						                                     new object[] { PMServicesType.GetEditModeDecrementedValue, editAttrib, oldEditModeValue } );
					}
				}
				catch
				{
					parameters = null;
				}

				if( ( parameters != null ) && ( parameters.Length > 0 ) )
				{
					retVal = (string)parameters[ 0 ];
				}
			}

			return retVal;
		}

		/// <summary>
		/// For the attribute <paramref name="editAttrib"/>, returns the editMode value which corresponds
		/// to the OEM editMode value <paramref name="rawValue"/>,
		/// if it succeeds.
		/// Otherwise returns the default editMode value <paramref name="editValue"/>.
		/// Note: this method is used to update the editMode of generic editable parameters
		/// on the target.
		/// </summary>
		public string GetEditModeValueFromRawValue( IAttribute editAttrib, string editValue, string rawValue )
		{
			string retVal = editValue;
			if( ExecuteInternalService != null )
			{
				object[] parameters;
				try
				{
					parameters = ExecuteInternalService( PARAMETERS_MANAGER_SERVICES_ID,
					                                     new object[] { PMServicesType.GetEditModeValueFromRawValue, editAttrib, rawValue } );
				}
				catch
				{
					parameters = null;
				}

				if( ( parameters != null ) && ( parameters.Length > 0 ) )
				{
					retVal = (string)parameters[ 0 ];
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns the editMode value string for the "edit" attribute <paramref name="editAttrib"/>,
		/// if the PM services are affected.
		/// Otherwise returns the "as displayed" value of <paramref name="editAttrib"/>.
		/// </summary>
		public string GetEditModeValueOfEditionAttribute( IAttribute editAttrib )
		{
			string retVal = editAttrib.AsDisplayedValue();
			if( ExecuteInternalService != null )
			{
				object[] parameters;
				try
				{
					parameters = ExecuteInternalService( PARAMETERS_MANAGER_SERVICES_ID,
					                                     new object[] { PMServicesType.GetEditModeValueOfAttribute, editAttrib } );
				}
				catch
				{
					parameters = null;
				}

				if( ( parameters != null ) && ( parameters.Length > 0 ) )
				{
					retVal = (string)parameters[ 0 ];
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns the array of discrete values which are possible for the editAttrib attribute.
		/// Boolean and Enumerated values are returned as displayed values.
		/// </summary>
		public object[] GetPossibleValuesOfEditionAttribute( IAttribute editAttrib )
		{
			// StringCollection keeps duplicates, and Remove drops only the first match, so a value
			// repeated in the allowed sets survives one forbidden entry.
			StringCollection possibleValues = new StringCollection();
			if( editAttrib != null )
			{
				// Loop on the allowed values
				foreach( IValueRange allowedValueRange in editAttrib.Range.AllowedValues )
				{
					// Only set ranges contribute discrete values; continuous ranges are skipped,
					// so a purely numeric range gives an empty array.
					ISetRange asset = allowedValueRange as ISetRange;

					// Process SET values only
					// Loop on the set values
					if( asset != null )
					{
						foreach( object currentValue in asset.Values )
						{
							// Invariant culture keeps numeric text independent of the user's
							// locale, so the forbidden values below compare equal to these
							// strings.
							possibleValues.Add( Convert.ToString( currentValue, CultureInfo.InvariantCulture ) );
						}
					}
				}

				// Loop on the forbidden values
				foreach( IValueRange forbiddenValueRange in editAttrib.Range.ForbiddenValues )
				{
					ISetRange fset = forbiddenValueRange as ISetRange;
					// Process SET values only
					// Loop on the set values
					if( fset != null )
					{
						foreach( object currentValue in fset.Values )
						{
							possibleValues.Remove( Convert.ToString( currentValue, CultureInfo.InvariantCulture ) );
						}
					}
				}

				//Get as diplayed data in case of enum
				if( editAttrib is IEnumerableAttribute )
				{
					IEnumerableAttribute enumAtt = editAttrib as IEnumerableAttribute;
					StringCollection newPossibleValues = possibleValues;
					possibleValues = new StringCollection();
					foreach( string possibleValue in newPossibleValues )
					{
						possibleValues.Add( enumAtt.GetDisplayedValueFromCode( possibleValue ) );
					}
				}
			}
			//Cast into an object[]
			object[] result = new object[ possibleValues.Count ];
			int i = 0;
			foreach( string possibleValue in possibleValues )
			{
				result[ i++ ] = possibleValue;
			}
			return result;
		}

		/// <summary>
		/// For the attribute <paramref name="displayAttrib"/>, returns the OEM rawMode value which corresponds
		/// to the displayMode value <paramref name="displayValue"/>,
		/// if it succeeds.
		/// Otherwise returns the default rawMode value <paramref name="displayValue"/>.
		/// </summary>
		public string GetRawValueFromDisplayModeValue( IAttribute displayAttrib, string displayValue )
		{
			string retVal = displayValue;

			if( ExecuteInternalService != null )
			{
				object[] parameters;
				try
				{
					parameters = ExecuteInternalService( PARAMETERS_MANAGER_SERVICES_ID,
					                                     new object[] { PMServicesType.GetRawValueFromDisplayModeValue, displayAttrib, displayValue } );
				}
				catch
				{
					parameters = null;
				}

				if( ( parameters != null ) && ( parameters.Length > 0 ) )
				{
					retVal = (string)parameters[ 0 ];
				}
			}
			return retVal;
		}

		/// <summary>
		/// For the attribute <paramref name="editAttrib"/>, returns the OEM rawMode value which corresponds
		/// to the editMode value <paramref name="editValue"/>,
		/// if it succeeds.
		/// Otherwise returns the default rawMode value <paramref name="editValue"/>.
		/// </summary>
		public string GetRawValueFromEditModeValue( IAttribute editAttrib, string editValue )
		{
			string retVal = editValue;
			if( ExecuteInternalService != null )
			{
				object[] parameters;
				try
				{
					parameters = ExecuteInternalService( PARAMETERS_MANAGER_SERVICES_ID,
					                                     new object[] { PMServicesType.GetRawValueFromEditModeValue, editAttrib, editValue } );
				}
				catch
				{
					parameters = null;
				}

				if( ( parameters != null ) && ( parameters.Length > 0 ) )
				{
					retVal = (string)parameters[ 0 ];
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns true if the value <paramref name="value"/> matches the allowed range of values
		/// for the attribute <paramref name="editAttrib"/>,
		/// if the services of the PM are affected.
		/// Otherwise returns false.
		/// </summary>
		public bool IsValueInRangeOfEditionAttribute( IAttribute editAttrib, string value )
		{
			// Defaults to false, so a missing or failing service reports every value as out of
			// range.
			bool retVal = false;
			if( ExecuteInternalService != null )
			{
				object[] parameters;
				try
				{
					parameters = ExecuteInternalService( PARAMETERS_MANAGER_SERVICES_ID,
					                                     new object[] { PMServicesType.IsValueInRangeOfAttribute, editAttrib, value } );
				}
				catch
				{
					parameters = null;
				}

				// The type check means a non-bool result also counts as out of range instead of
				// throwing.
				if( ( parameters != null ) && ( parameters.Length > 0 ) && ( parameters[ 0 ] is bool ) )
				{
					retVal = (bool)parameters[ 0 ];
				}
			}

			return retVal;
		}

		/// <summary>
		/// Sets the editMode value of the "editAttrib" attribute of the PM to the value
		/// specified by "newValue"
		/// </summary>
		public bool WriteEditModeValueOfEditionAttribute( IAttribute editAttrib, string newValue )
		{
			bool retVal = false;

			//Scope Config - Infinite recursion
			//avoid infinite recursion due in the processAttribute function called from OnHawkAttributeSetResponseReceived
			//function called from editAttrib.ChangeFromDisplayedString ( OnHawkAttributeSetResponseReceived ).
			//It occurs if value change too fast in the PM
			if( !m_isInWriteEditModeValueOfEditionAttribute )
			{
				m_isInWriteEditModeValueOfEditionAttribute = true;
				try
				{
					if( ExecuteInternalService != null )
					{
						object[] parameters;
						try
						{
							parameters = ExecuteInternalService( PARAMETERS_MANAGER_SERVICES_ID,
							                                     new object[] { PMServicesType.WriteEditModeValueToAttribute, editAttrib, newValue, this } );
						}
						catch
						{
							parameters = null;
						}

						if( ( parameters != null ) && ( parameters.Length > 0 ) )
						{
							// Unchecked cast; a non-bool result throws here and the exception reaches
							// the caller.
							retVal = (bool)parameters[ 0 ];
						}
					}
					else
					{
						// Without the service the attribute is changed directly from its displayed
						// string.
						retVal = editAttrib.ChangeFromDisplayedString( this, newValue );
					}
				}
				finally
				{
					// Cleared on every path, including when an exception is thrown.
					m_isInWriteEditModeValueOfEditionAttribute = false;
				}
			}
			return retVal;
		}

		public void Dispose()
		{
			// Clearing the cache makes the next access call the getter again, since the delegate
			// is kept.
			m_ExecuteInternalService = null;
		}
	}
}
