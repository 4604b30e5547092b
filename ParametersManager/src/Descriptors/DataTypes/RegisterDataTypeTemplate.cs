/*
 * Base for register data types whose layout is read from XML. Initialize reads a defaultValue
 * attribute, then loads Bit children into bitsList and Field children, with the bit ids they
 * reference, into fieldsList. Parsing is left to the subclass's TryParse over BaseType; CanParse
 * calls it and discards the parsed value.
 */
using System.Collections.Generic;
using System.Xml;

namespace ParametersManager.Descriptors.DataTypes
{
	public class RegisterDataTypeTemplateConstants
	{
		public const string _XMLELEMENT_BIT_NAME = "Bit";
		public const string _XMLELEMENT_FIELD_NAME = "Field";

		public const string _XML_ID_ATTRIBUTE_NAME = "id";
		public const string _XML_BITID_ATTRIBUTE_NAME = "bitId";
		public const string _XML_POSITION_ATTRIBUTE_NAME = "position";
		public const string _XML_DEFAULT_VALUE_ATTRIBUTE_NAME = "defaultValue";
	}

	public abstract class RegisterDataTypeTemplate<BaseType> : GenericRegisterType
	{
		protected RegisterDataTypeTemplate(string myId, string baseRange) : base(myId)
		{
		}

		/// <summary>
		/// Initializes the data type from XML
		/// </summary>
		/// This allows dynamic data types
		public override void Initialize(XmlElement dataTypeElement)
		{
			lock (this)
			{
				// Read and set the default value
				string defaultValue = dataTypeElement.GetAttribute(RegisterDataTypeTemplateConstants._XML_DEFAULT_VALUE_ATTRIBUTE_NAME);

				// Children are appended and the lists are never cleared, so calling Initialize
				// twice repeats every bit and field.
				foreach (XmlNode childNode in dataTypeElement.ChildNodes)
				{
					// A non-element child such as a comment or whitespace gives null here, and
					// is skipped.
					XmlElement childElement = childNode as XmlElement;
					if (childElement == null)
						continue;

					// Names are matched case-sensitively; children other than Bit and Field are
					// ignored.
					switch (childElement.Name)
					{
						case RegisterDataTypeTemplateConstants._XMLELEMENT_BIT_NAME:
							string bitId = childElement.GetAttribute(RegisterDataTypeTemplateConstants._XML_ID_ATTRIBUTE_NAME);
							string position = childElement.GetAttribute(RegisterDataTypeTemplateConstants._XML_POSITION_ATTRIBUTE_NAME);

							Bit bit = new Bit();
							bit._id = bitId;
							// int.Parse throws on a missing or non-numeric position, because
							// GetAttribute returns an empty string for a missing attribute; that
							// leaves the lists partly filled and the default value unset.
							bit._registerPosition = int.Parse(position);

							bitsList.Add(bit);
							break;

						case RegisterDataTypeTemplateConstants._XMLELEMENT_FIELD_NAME:
							string fieldId = childElement.GetAttribute(RegisterDataTypeTemplateConstants._XML_ID_ATTRIBUTE_NAME);

							Field field = new Field();
							field._bitsIdList = new List<string>();
							field._id = fieldId;

							foreach (XmlNode childOfChildNode in childElement.ChildNodes)
							{
								// Every child element of a Field is read whatever its name; one
								// without a bitId attribute adds an empty string.
								XmlElement childOfChildElement = childOfChildNode as XmlElement;
								if (childOfChildElement == null)
									continue;

								string bitIdOfField = childOfChildElement.GetAttribute(RegisterDataTypeTemplateConstants._XML_BITID_ATTRIBUTE_NAME);
								field._bitsIdList.Add(bitIdOfField);
							}

							fieldsList.Add(field);
							break;
					}
				}
				// Runs only after all children are read. The lock on this is re-entrant, so
				// SetDefaultValue taking it again does not block.
				SetDefaultValue(defaultValue);
			}
		}

		public override bool CanParse(string value)
		{
			lock (this)
			{
				BaseType result;
				return TryParse(value, out result);
			}
		}

		public abstract bool TryParse(string inValue, out BaseType outValue);

		#region Variables related to Parameters Management

		protected readonly List<Bit> bitsList = new List<Bit>();
		protected readonly List<Field> fieldsList = new List<Field>();

		/// <summary>
		/// Hands out the live list; the lock guards only the read of the reference, not later use
		/// of the list.
		/// </summary>
		public List<Bit> BitsList
		{
			get
			{
				lock (this)
				{
					return bitsList;
				}
			}
		}

		public List<Field> FieldsList
		{
			get
			{
				lock (this)
				{
					return fieldsList;
				}
			}
		}

		#endregion Variables related to Parameters Management
	}
}
