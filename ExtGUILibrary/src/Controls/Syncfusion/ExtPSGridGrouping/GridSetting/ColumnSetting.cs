/*
 * Builds one grid column's settings from a column parameter's attributes and from the cell style
 * applications whose ColumnId matches the parameter's id. The constructor reads each attribute in
 * turn and keeps the field default when the attribute is absent or cannot be parsed, then derives
 * the fixed-width and sort flags from the combined results. Label, SortOrder, SortDirection and
 * Hidden write new values back to their attributes through ChangeFrom, and outside edits to the
 * label attribute come back through LabelChanged. CalculateDefaultWidth can only grow
 * DefaultWidth, while CompareTo and _CompareToByAutoHideOrder order columns by their column number
 * and auto-hide order.
 */
using System;
using ExtGUILibrary.Common;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting
{
	/// <summary>
	/// IComparable compares ColumnNumber, so sorting a list of columns puts them in configured
	/// column order.
	/// </summary>
	public sealed class ColumnSetting : IComparable
	{
		/// <summary>
		/// Parsed by name from the "ColumnDisplayType" attribute. Bitmap_OR_Text turns fixed width
		/// off, and Bitmap_XOR_Text is the default and the only type that can turn sorting off.
		/// </summary>
		public enum eColumnDisplayType
		{
			Bitmap_XOR_Text,
			Bitmap_OR_Text,
			CheckBox
		}
		public delegate void LabelChangedEventHandler(object sender, string strColumnId, string strNewLabel);
		private string m_strId = string.Empty;
		private string m_strLabel = string.Empty;
		private short m_iColumnNumber;
		private bool m_bAlwaysVisible = true;
		private bool m_bResizeable = true;
		private bool m_bMoveable = true;
		private bool m_bAllowFilter = false;
		private bool m_bAllowSort = true;
		private short m_iAutoHideOrder;
		private string m_strEditParamAttribName = string.Empty;
		private string m_strDisplayParamAttribName = string.Empty;
		private string m_strDependentParamAttribName = string.Empty;
		private string m_strStyleElementName = string.Empty;
		private eElementType m_eStyleElementType;
		private string m_strReadOnlyPropertyName = string.Empty;
		private string m_strReadOnlyAttributeName = string.Empty;
		private string m_strHideRowElementName = string.Empty;
		private eElementType m_eHideRowElementType;
		private string m_strHideRowElementValue = string.Empty;
		private ColumnSetting.eColumnDisplayType m_eColumnDisplayType = ColumnSetting.eColumnDisplayType.Bitmap_XOR_Text;
		private bool m_bReadOnly = false;
		/// <summary>
		/// -1 marks a width that has not been computed yet; because CalculateDefaultWidth only
		/// takes maxima, any real width replaces it.
		/// </summary>
		private const int _DEFAULT_WIDTH = -1;
		private int m_iDefaultWidth = -1;
		private bool m_bFixedWidth = false;
		/// <summary>
		/// Holds the style type of the last matching cell style application in the dictionary's
		/// enumeration order.
		/// </summary>
		private StyleDefinitionSetting.eStyleType m_styleType;
		/// <summary>
		/// Maps a style element value to its style definition for this column, filled only from
		/// CellStyleApplication entries for this column id.
		/// </summary>
		private Dictionary<string, StyleDefinitionSetting> m_ElementValueStyleDict = null;
		private ListSortDirection m_SortDirection;
		private int m_SortOrder;
		/// <summary>
		/// The sort and hidden attributes are kept so that their property setters can write changes
		/// back.
		/// </summary>
		private IAttribute attribSortOrder;
		private IAttribute attribSortDirection;
		private IExtendedAttribute m_attribLabel;
		private bool m_Hidden;
		private IAttribute attribHidden;
		public event EventHandler<ReadOnlyChangedEventArgs> ReadOnlyChanged;
		public ColumnSetting(IParameter columnParam, Dictionary<string, StyleApplicationSetting> styleAppSettingDict)
		{
			this.m_strId = columnParam.Id;
			this.m_ElementValueStyleDict = new Dictionary<string, StyleDefinitionSetting>();
			foreach (StyleApplicationSetting styleApplicationSetting in styleAppSettingDict.Values)
			{
				if (styleApplicationSetting.Type == StyleApplicationSetting.eStyleApplicationType.CellStyleApplication && styleApplicationSetting.ColumnId == this.m_strId)
				{
					// When two applications share an element value, the later one replaces the
					// earlier, which stops Add from throwing on a duplicate key.
					if (this.m_ElementValueStyleDict.ContainsKey(styleApplicationSetting.StyleElementValue))
					{
						this.m_ElementValueStyleDict.Remove(styleApplicationSetting.StyleElementValue);
					}
					this.m_ElementValueStyleDict.Add(styleApplicationSetting.StyleElementValue, styleApplicationSetting.Style);
					// One bitmap style among the matches is enough to make the column fixed width;
					// later non-bitmap entries do not clear the flag.
					if (styleApplicationSetting.Style.Type == StyleDefinitionSetting.eStyleType.BmpStyle)
					{
						this.m_bFixedWidth = true;
					}
					this.m_styleType = styleApplicationSetting.Style.Type;
				}
			}
			// The handler keeps m_strLabel in step with outside edits, and the finalizer detaches
			// it.
			this.m_attribLabel = columnParam.GetAttribute("Label");
			if (this.m_attribLabel != null)
			{
				this.m_strLabel = this.m_attribLabel.AsString();
				this.m_attribLabel.ValueChanged += new IAttributeValueChangedHandler(this.m_attribLabel_ValueChanged);
			}
			IAttribute colNumberAttribute = columnParam.GetAttribute("ColNumber");
			if (colNumberAttribute != null)
			{
				try
				{
					// Invariant culture, so the number is read the same way under every locale;
					// bad or out-of-range text leaves 0.
					this.m_iColumnNumber = short.Parse(colNumberAttribute.AsString(), CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{
				}
				catch (OverflowException)
				{
				}
			}
			IAttribute alwaysVisibleAttribute = columnParam.GetAttribute("AlwaysVisible");
			if (alwaysVisibleAttribute != null)
			{
				try
				{
					// bool.Parse accepts "true" or "false" in any case; any other text keeps the
					// default true.
					this.m_bAlwaysVisible = bool.Parse(alwaysVisibleAttribute.AsString());
				}
				catch (FormatException)
				{
				}
				catch (OverflowException)
				{
				}
			}
			IAttribute resizeableAttribute = columnParam.GetAttribute("Resizeable");
			if (resizeableAttribute != null)
			{
				try
				{
					this.m_bResizeable = bool.Parse(resizeableAttribute.AsString());
				}
				catch (FormatException)
				{
				}
				catch (OverflowException)
				{
				}
			}
			IAttribute moveableAttribute = columnParam.GetAttribute("Moveable");
			if (moveableAttribute != null)
			{
				try
				{
					this.m_bMoveable = bool.Parse(moveableAttribute.AsString());
				}
				catch (FormatException)
				{
				}
				catch (OverflowException)
				{
				}
			}
			IAttribute autoHideOrderAttribute = columnParam.GetAttribute("AutoHideOrder");
			if (autoHideOrderAttribute != null)
			{
				try
				{
					this.m_iAutoHideOrder = short.Parse(autoHideOrderAttribute.AsString(), CultureInfo.InvariantCulture);
				}
				catch (FormatException)
				{
				}
				catch (OverflowException)
				{
				}
			}
			IAttribute allowFilterAttribute = columnParam.GetAttribute("AllowFilter");
			if (allowFilterAttribute != null)
			{
				try
				{
					this.m_bAllowFilter = bool.Parse(allowFilterAttribute.AsString());
				}
				catch (FormatException)
				{
				}
				catch (OverflowException)
				{
				}
			}
			IAttribute allowSortAttribute = columnParam.GetAttribute("AllowSort");
			if (allowSortAttribute != null)
			{
				try
				{
					this.m_bAllowSort = bool.Parse(allowSortAttribute.AsString());
				}
				catch (FormatException)
				{
				}
				catch (OverflowException)
				{
				}
			}
			IAttribute editParamNameAttribute = columnParam.GetAttribute("EditParamAttributeName");
			if (editParamNameAttribute != null)
			{
				this.m_strEditParamAttribName = editParamNameAttribute.AsString();
			}
			IAttribute displayParamNameAttribute = columnParam.GetAttribute("DisplayParamAttributeName");
			if (displayParamNameAttribute != null)
			{
				this.m_strDisplayParamAttribName = displayParamNameAttribute.AsString();
			}
			IAttribute dependentParamNameAttribute = columnParam.GetAttribute("DependentParamAttributeName");
			if (dependentParamNameAttribute != null)
			{
				this.m_strDependentParamAttribName = dependentParamNameAttribute.AsString();
			}
			IExtendedAttribute styleElementTypeAttribute = columnParam.GetAttribute("StyleElementType");
			if (styleElementTypeAttribute != null)
			{
				this.m_eStyleElementType = ElementType.Parse(styleElementTypeAttribute);
			}
			// "StylePropertyName" is read only when "StyleElementName" is absent.
			IAttribute styleElementNameAttribute = columnParam.GetAttribute("StyleElementName");
			if (styleElementNameAttribute != null)
			{
				this.m_strStyleElementName = styleElementNameAttribute.AsString();
			}
			else
			{
				styleElementNameAttribute = columnParam.GetAttribute("StylePropertyName");
				if (styleElementNameAttribute != null)
				{
					this.m_strStyleElementName = styleElementNameAttribute.AsString();
				}
			}
			IAttribute readOnlyPropertyNameAttribute = columnParam.GetAttribute("ReadOnlyPropertyName");
			if (readOnlyPropertyNameAttribute != null)
			{
				this.m_strReadOnlyPropertyName = readOnlyPropertyNameAttribute.AsString();
			}
			IAttribute readOnlyAttributeNameAttribute = columnParam.GetAttribute("ReadOnlyAttributeName");
			if (readOnlyAttributeNameAttribute != null)
			{
				this.m_strReadOnlyAttributeName = readOnlyAttributeNameAttribute.AsString();
			}
			IExtendedAttribute hideRowElementTypeAttribute = columnParam.GetAttribute("HideRowElementType");
			if (hideRowElementTypeAttribute != null)
			{
				this.m_eHideRowElementType = ElementType.Parse(hideRowElementTypeAttribute);
			}
			IAttribute hideRowElementNameAttribute = columnParam.GetAttribute("HideRowElementName");
			if (hideRowElementNameAttribute != null)
			{
				this.m_strHideRowElementName = hideRowElementNameAttribute.AsString();
			}
			IAttribute hideRowElementValueAttribute = columnParam.GetAttribute("HideRowElementValue");
			if (hideRowElementValueAttribute != null)
			{
				this.m_strHideRowElementValue = hideRowElementValueAttribute.AsString();
			}
			IAttribute columnDisplayTypeAttribute = columnParam.GetAttribute("ColumnDisplayType");
			if (columnDisplayTypeAttribute != null)
			{
				try
				{
					// Enum.Parse is case-sensitive here, and the bare catch keeps Bitmap_XOR_Text
					// on any failure.
					this.m_eColumnDisplayType = (ColumnSetting.eColumnDisplayType)Enum.Parse(typeof(ColumnSetting.eColumnDisplayType), columnDisplayTypeAttribute.AsString());
				}
				catch
				{
				}
			}
			// This check runs after the style loop, so it overrides a fixed width set by bitmap
			// styles and lets the width follow the text.
			if (this.m_eColumnDisplayType == ColumnSetting.eColumnDisplayType.Bitmap_OR_Text)
			{
				this.m_bFixedWidth = false;
			}
			// Sorting is turned off when the column shows only bitmaps picked by an attribute
			// other than the edited one. Example: StyleElementName "State", EditParamAttribName
			// "Value", BmpStyle, Attribute type gives AllowSort false even when "AllowSort" was
			// true.
			if (!string.IsNullOrEmpty(this.m_strStyleElementName) && this.m_eColumnDisplayType == ColumnSetting.eColumnDisplayType.Bitmap_XOR_Text && this.m_styleType == StyleDefinitionSetting.eStyleType.BmpStyle && this.m_eStyleElementType == eElementType.Attribute && this.m_strStyleElementName != this.m_strEditParamAttribName)
			{
				this.m_bAllowSort = false;
			}
			IAttribute searchableAttribute = columnParam.GetAttribute("Searchable");
			if (searchableAttribute != null)
			{
				this.Searchable = searchableAttribute.AsBoolean();
			}
			else
			{
				this.Searchable = true;
			}
			this.attribSortOrder = columnParam.GetAttribute("SortOrder");
			if (this.attribSortOrder != null)
			{
				// The attribute's object must be a boxed int, or unboxing throws
				// InvalidCastException. The setter also writes the value it read back through
				// ChangeFrom.
				this.SortOrder = (int)this.attribSortOrder.AsObject();
			}
			else
			{
				this.SortOrder = 0;
			}
			this.attribSortDirection = columnParam.GetAttribute("SortDirection");
			if (this.attribSortDirection != null)
			{
				// As with SortOrder, the value is unboxed straight to ListSortDirection and
				// written back through the setter.
				this.SortDirection = (ListSortDirection)this.attribSortDirection.AsObject();
			}
			else
			{
				this.SortDirection = ListSortDirection.Ascending;
			}
			this.attribHidden = columnParam.GetAttribute("Hidden");
			if (this.attribHidden != null)
			{
				this.m_Hidden = this.attribHidden.AsBoolean();
			}
			this.FilterValue = string.Empty;
			// The setter raises ReadOnlyChanged, but no handler can be attached yet inside the
			// constructor.
			this.IsReadOnly = false;
		}
		~ColumnSetting()
		{
			if (this.m_attribLabel != null)
			{
				this.m_attribLabel.ValueChanged -= new IAttributeValueChangedHandler(this.m_attribLabel_ValueChanged);
			}
		}
		/// <summary>
		/// The cached label is updated first, so handlers that read Label see the new text.
		/// </summary>
		private void m_attribLabel_ValueChanged(object sender, IAttribute attribute)
		{
			this.m_strLabel = attribute.AsString();
			if (this.LabelChanged != null)
			{
				this.LabelChanged(this, this.m_strId, this.m_strLabel);
			}
		}
		public event ColumnSetting.LabelChangedEventHandler LabelChanged;
		/// <summary>
		/// Example: not fixed width, itemTextWidth 80, columnLabelWidth 50, non-empty label (+16),
		/// filtering on (+16) gives max(-1, 80) = 80, then max(80, 82) = 82. Repeat calls never
		/// make the width smaller.
		/// </summary>
		public void CalculateDefaultWidth(int itemTextWidth, int columnLabelWidth)
		{
			int labelMargin = 0;
			int filterButtonWidth = 0;
			if (this.m_bAllowFilter)
			{
				filterButtonWidth = 16;
			}
			if (!string.IsNullOrEmpty(this.m_strLabel))
			{
				labelMargin = 16;
			}
			if (this.m_bFixedWidth)
			{
				if (this.m_ElementValueStyleDict != null)
				{
					foreach (StyleDefinitionSetting styleDefinitionSetting in this.m_ElementValueStyleDict.Values)
					{
						if (styleDefinitionSetting.Type == StyleDefinitionSetting.eStyleType.BmpStyle)
						{
							// For fixed-width columns only bitmap widths count; item text width is
							// ignored.
							this.m_iDefaultWidth = Math.Max(this.m_iDefaultWidth, styleDefinitionSetting.BitmapDisplayWidth);
						}
					}
				}
			}
			else
			{
				this.m_iDefaultWidth = Math.Max(this.m_iDefaultWidth, itemTextWidth);
			}
			this.m_iDefaultWidth = Math.Max(this.m_iDefaultWidth, columnLabelWidth + labelMargin + filterButtonWidth);
		}
		public string Id
		{
			get
			{
				return this.m_strId;
			}
		}
		public string Label
		{
			get
			{
				return this.m_strLabel;
			}
			set
			{
				this.m_strLabel = value;
				if (this.m_attribLabel != null)
				{
					// The change is pushed to the underlying attribute only when the column was
					// built with a "Label" attribute.
					this.m_attribLabel.ChangeFrom(this, this.m_strLabel);
				}
			}
		}
		public short ColumnNumber
		{
			get
			{
				return this.m_iColumnNumber;
			}
		}
		public bool AlwaysVisible
		{
			get
			{
				return this.m_bAlwaysVisible;
			}
		}
		public bool IsResizeable
		{
			get
			{
				return this.m_bResizeable;
			}
		}
		public bool IsMoveable
		{
			get
			{
				return this.m_bMoveable;
			}
		}
		public bool IsReadOnly
		{
			get
			{
				return this.m_bReadOnly;
			}
			set
			{
				// ReadOnlyChanged fires on every set, even when the value does not change.
				this.m_bReadOnly = value;
				if (this.ReadOnlyChanged != null)
				{
					this.ReadOnlyChanged(this, new ReadOnlyChangedEventArgs(this.m_bReadOnly));
				}
			}
		}
		public short AutoHideOrder
		{
			get
			{
				return this.m_iAutoHideOrder;
			}
		}
		public bool AllowFilter
		{
			get
			{
				return this.m_bAllowFilter;
			}
		}
		public bool AllowSort
		{
			get
			{
				return this.m_bAllowSort;
			}
		}
		public string EditParamAttribName
		{
			get
			{
				return this.m_strEditParamAttribName;
			}
		}
		public string DisplayParamAttribName
		{
			get
			{
				return this.m_strDisplayParamAttribName;
			}
		}
		public string DependentParamAttribName
		{
			get
			{
				return this.m_strDependentParamAttribName;
			}
		}
		public string StyleElementName
		{
			get
			{
				return this.m_strStyleElementName;
			}
		}
		public eElementType StyleElementType
		{
			get
			{
				return this.m_eStyleElementType;
			}
		}
		public string ReadOnlyPropertyName
		{
			get
			{
				return this.m_strReadOnlyPropertyName;
			}
		}
		public string ReadOnlyAttributeName
		{
			get
			{
				return this.m_strReadOnlyAttributeName;
			}
		}
		public string HideRowElementName
		{
			get
			{
				return this.m_strHideRowElementName;
			}
		}
		public eElementType HideRowElementType
		{
			get
			{
				return this.m_eHideRowElementType;
			}
		}
		public string HideRowElementValue
		{
			get
			{
				return this.m_strHideRowElementValue;
			}
		}
		public int DefaultWidth
		{
			get
			{
				return this.m_iDefaultWidth;
			}
		}
		public bool IsFixedSize
		{
			get
			{
				return this.m_bFixedWidth;
			}
		}
		public StyleDefinitionSetting.eStyleType StyleType
		{
			get
			{
				return this.m_styleType;
			}
		}
		public Dictionary<string, StyleDefinitionSetting> ElementValueStyleDictionary
		{
			get
			{
				// This returns the live dictionary, so changes a caller makes affect this column.
				return this.m_ElementValueStyleDict;
			}
		}
		public ColumnSetting.eColumnDisplayType ColumnDisplayType
		{
			get
			{
				return this.m_eColumnDisplayType;
			}
		}
		public ListSortDirection SortDirection
		{
			get
			{
				return this.m_SortDirection;
			}
			set
			{
				this.m_SortDirection = value;
				if (this.attribSortDirection != null)
				{
					this.attribSortDirection.ChangeFrom(this, this.m_SortDirection);
				}
			}
		}
		public int SortOrder
		{
			get
			{
				return this.m_SortOrder;
			}
			set
			{
				this.m_SortOrder = value;
				if (this.attribSortOrder != null)
				{
					this.attribSortOrder.ChangeFrom(this, this.m_SortOrder);
				}
			}
		}
		public string FilterValue
		{
			get;
			set;
		}
		public bool Hidden
		{
			get
			{
				return this.m_Hidden;
			}
			set
			{
				this.m_Hidden = value;
				if (this.attribHidden != null)
				{
					this.attribHidden.ChangeFrom(this, this.m_Hidden);
				}
			}
		}
		public bool Searchable
		{
			get;
			private set;
		}
		/// <summary>
		/// Columns compare by column number, and boxed short or int values compare numerically
		/// against it. Any other type throws ExtGUILibraryException, and a null obj throws
		/// NullReferenceException at GetType.
		/// </summary>
		public int CompareTo(object obj)
		{
			int result;
			if (obj is ColumnSetting)
			{
				result = this.m_iColumnNumber.CompareTo((obj as ColumnSetting).m_iColumnNumber);
			}
			else
			{
				if (obj.GetType() == typeof(short) || obj.GetType() == typeof(int))
				{
					result = ((int)this.m_iColumnNumber).CompareTo(Convert.ToInt32(obj, CultureInfo.InvariantCulture));
				}
				else
				{
					throw new ExtGUILibraryException("ColumnSetting::CompateTo()", "The object type '%1' is not supported!", obj.GetType().ToString());
				}
			}
			return result;
		}
		/// <summary>
		/// Fits Comparison&lt;ColumnSetting&gt;: nulls sort before non-null columns, and two nulls
		/// are equal.
		/// </summary>
		public static int _CompareToByAutoHideOrder(ColumnSetting x, ColumnSetting y)
		{
			int result;
			if (x == null)
			{
				if (y == null)
				{
					result = 0;
				}
				else
				{
					result = -1;
				}
			}
			else
			{
				if (y == null)
				{
					result = 1;
				}
				else
				{
					result = x.AutoHideOrder.CompareTo(y.AutoHideOrder);
				}
			}
			return result;
		}
	}
}
