/*
 * Provides shared storage, editing, comparison and text conversion for list-valued attributes
 * whose items are ListItemType. A nested ListConverter, supplied by each concrete subclass, parses
 * text like "+{a§b}" into a ListData (items plus an append flag) and prints a list back as
 * "{a§b}". Text, object and hex input all end in ChangeValue, which skips unchanged lists, rejects
 * out-of-range items, replaces the stored list, marks the nearest IParameter ancestor as modified
 * and calls NotifyValueChanged. The direct editors (Add, Insert, Remove, Clear, RemoveAt, SetItem)
 * change the stored list themselves and only notify.
 */
namespace ParametersManager.Valorizations.Attributes {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Text;
  using System.Globalization;
  using ParametersManager.Descriptors.DataTypes;
  using ParametersManager.Valorizations;
  using ParametersManager.Valorizations.Attributes.Ranges;
  using ParametersManager.Valorizations.Parameters;

  public abstract class ListTemplateAttribute<ListItemType> : ListBaseAttribute {

    /// <summary>
    /// initialValue is parsed in full, not as a validity test, so Items is always created. A null
    /// value throws at Trim, text without braces yields an empty list, and a bad numeric item
    /// throws. The Debug.Assert checks run only in debug builds.
    /// </summary>
    protected ListTemplateAttribute(ListConverter myListConverter, IDataType type, string myId, bool asConstant, string initialValue)
      : base(type, myId, asConstant, initialValue) {
      Debug.Assert(type != null, String.Format(CultureInfo.InvariantCulture, "{0}-{1} : bad method parameter \"{2}\" value.", GetType().FullName, "ListTemplateAttribute", "type"));
      Debug.Assert(!String.IsNullOrEmpty(myId), String.Format(CultureInfo.InvariantCulture, "{0}-{1} : bad method parameter \"{2}\" value.", GetType().FullName, "ListTemplateAttribute", "myId"));
      this.listConverter = myListConverter;
      // Depends on the converter assigned on the line above; the base constructor has already run
      // by then without it.
      ListConverter.ListData listData = MyListConverter.ConvertStringToListData(initialValue);
      this.internalValue = new List<ListItemType>(listData.Items);
    }

    private ListConverter listConverter;
    /// <summary>
    /// The locks guard only reading and replacing the field reference; calls made on the returned
    /// list run outside the lock.
    /// </summary>
    protected ListConverter MyListConverter {
      get { lock (this) { return listConverter; } }
      set { lock (this) { listConverter = value; } }
    }

    private List<ListItemType> internalValue = new List<ListItemType>();
    private List<ListItemType> InternalValue {
      get { lock (this) { return internalValue; } }
      set { lock (this) { internalValue = value; } }
    }

    #region accessors to interface

    /// <summary>
    /// Reading returns a copy, so editing that copy leaves the attribute unchanged. Assigning goes
    /// through ChangeValue, so an equal list or any out-of-range item leaves the value as it was
    /// and raises no notification.
    /// </summary>
    public IList<ListItemType> Value {
      get {
        // create a public copy
        return new List<ListItemType>(InternalValue);
      }
      set {
        ChangeValue(null, value);
      }
    }

    public override int Count {
      get { return InternalValue.Count; }
    }

    public ListItemType GetItem(int position) {
      return InternalValue[position];
    }

    public override string GetItemAsString(int position) {
      return MyListConverter.ConvertItemToString(GetItem(position));
    }

    /// <summary>
    /// mimics the IList.Contains method
    /// </summary>
    public bool Contains(ListItemType value) {
      return InternalValue.Contains(value);
    }

    /// <summary>
    /// mimics the IList.Contains method [with string parameter]
    /// </summary>
    public override bool ContainsAsString(string value) {
      bool result = false;
      // The numeric converters throw ArgumentException for text they cannot parse, so for those
      // lists a bad string throws instead of returning false.
      ListConverter.ConvertStringToItemResult convResult = MyListConverter.ConvertStringToItem(value);
      if (convResult.IsValid) {
        result = Contains(convResult.Item);
      }
      return result;
    }

    /// <summary>
    /// mimics the IList.IndexOf method
    /// </summary>
    public int IndexOf(ListItemType value) {
      return IndexOf(value, 0);
    }

    /// <summary>
    /// mimics the IList.IndexOf method
    /// with given startIndex
    /// </summary>
    public int IndexOf(ListItemType value, int startIndex) {
      return InternalValue.IndexOf(value, startIndex);
    }

    /// <summary>
    /// mimics the IList.IndexOf method [with string parameter]
    /// </summary>
    public override int IndexOfAsString(string value) {
      return IndexOfAsString(value, 0);
    }

    /// <summary>
    /// mimics the IList.IndexOf method [with string parameter and startIndex]
    /// </summary>
    public override int IndexOfAsString(string value, int startIndex) {
      // _ReturnCodeItemNotFound comes back only when conversion reports invalid; otherwise
      // List.IndexOf gives -1 for an absent item and throws when startIndex is past the end.
      int result = _ReturnCodeItemNotFound;
      ListConverter.ConvertStringToItemResult convResult = MyListConverter.ConvertStringToItem(value);
      if (convResult.IsValid) {
        result = InternalValue.IndexOf(convResult.Item, startIndex);
      }
      return result;
    }

    /// <summary>
    /// This and the editors below skip IsInRange and the modified-from-default flag, and pass this
    /// attribute as the sender of the notification.
    /// </summary>
    public void Add(ListItemType value) {
      InternalValue.Add(value);
      NotifyValueChanged(this);
    }

    public void Insert(int position, ListItemType value) {
      InternalValue.Insert(position, value);
      NotifyValueChanged(this);
    }

    /// <summary>
    /// Notifies even when value was absent and nothing was removed.
    /// </summary>
    public void Remove(ListItemType value) {
      InternalValue.Remove(value);
      NotifyValueChanged(this);
    }

    public void Clear() {
      InternalValue.Clear();
      NotifyValueChanged(this);
    }

    public override void RemoveAt(int position) {
      InternalValue.RemoveAt(position);
      NotifyValueChanged(this);
    }

    /// <summary>
    /// Unlike the other editors, this compares before writing, so storing an equal item raises no
    /// notification; the range is still not checked.
    /// </summary>
    public void SetItem(int position, ListItemType value) {
      ListItemType oldItem = InternalValue[position];
      bool areEqual = ItemsAreEqual(oldItem, value);
      if (!areEqual) {
        InternalValue[position] = value;
        NotifyValueChanged(this);
      }
    }

    #endregion accessor to interface

    #region management of list change

    /// <summary>
    /// With Append set, the parsed items are added straight to the stored list, skipping the
    /// equality, range and modified-flag steps of the IList overload. Notification happens only if
    /// at least one item was added. Without Append, the items replace the list through that
    /// overload.
    /// </summary>
    protected bool ChangeValue(object sender, ListConverter.ListData listData) {
      bool ok = true;
      if (listData.Append) {
        // content should be appended
        InternalValue.AddRange(listData.Items);
        if (listData.Items.Count > 0) {
          NotifyValueChanged(sender);
        }
      }
      else {
        ok = ChangeValue(sender, listData.Items);
      }

      return ok;
    }

    /// <summary>
    /// Returns true only when the list was replaced. Example: with [1,2] stored, a new [1,2]
    /// returns false with no notification; a new [1,3] differs at index 1, then every item is
    /// range-checked before the stored list is cleared and refilled.
    /// </summary>
    protected bool ChangeValue(object sender, IList<ListItemType> newValue) {
      bool ok = true;
      int oldCount = InternalValue.Count;
      int newCount = newValue.Count;
      if (oldCount == newCount) {
        ok = false;
        for (int index = 0; index < oldCount; index++) {
          ListItemType oldValue = InternalValue[index];
          ListItemType newValueValue = newValue[index];
          bool areEqual = ItemsAreEqual(oldValue, newValueValue);
          if (!areEqual) {
            ok = true;
            break;
          }
        }
      }

      if (ok) {
        // check new values are in range
        foreach (ListItemType item in newValue) {
          if (!IsInRange(item)) {
            ok = false;
            break;
          }
        }
      }

      if (ok) {
        // Clearing and refilling keeps the same list object, so references obtained from AsObject
        // or AsList see the new content.
        InternalValue.Clear();
        InternalValue.AddRange(newValue);
        // Finds the nearest IParameter: Parent itself first, then each further Parent until one
        // matches or the chain ends; with none found, only the notification follows.
        IParameter par = Parent as IParameter;
        IElement parent = Parent;
        while (par == null && parent != null) {
          par = parent as IParameter;
          parent = parent.Parent;
        }
        if (par != null) {
          par.IsModifiedFromDefault = true;
        }
        NotifyValueChanged(sender);
      }

      return ok;
    }

    /// <summary>
    /// Delegates to Range; with range checking off or no Range set, every item passes.
    /// ListOfStringsAttribute overrides this with regex matching.
    /// </summary>
    protected virtual bool IsInRange(ListItemType listItem) {
      return (RangeCheckRequired && Range != null) ? Range.IsInRange(listItem) : true;
    }

    #endregion management of list change

    #region conversions

    public override string AsHexString() {
      string stringValue = AsString();
      return Utilities._ConvertToHexString(stringValue);
    }

    /// <summary>
    /// The printed text never carries the "+" append marker. Example: [3,4] becomes "{3§4}", and an
    /// empty list becomes "{}".
    /// </summary>
    public override string AsString() {
      ListConverter.ListData listData = new ListConverter.ListData();
      listData.Items = InternalValue;
      return MyListConverter.ConvertListDataToString(listData);
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, so changes made through it bypass ChangeValue
    /// and NotifyValueChanged.
    /// </summary>
    public override object AsObject() {
      return InternalValue;
    }

    /// <summary>
    /// to implement a IList<string> interface
    /// used for instance to fill Comboboxes
    /// </summary>
    public override IList AsList() {
      // The same live list as AsObject, exposed through the non-generic IList interface.
      return InternalValue;
    }

    /// <summary>
    /// sets the value from a given object
    /// </summary>
    /// <exception cref="ArgumentException">the given object cannot be handled</exception>
    protected override bool From(object sender, object value) {
      // Only an IList<ListItemType> is accepted; any other object, including null, throws
      // ArgumentException.
      bool result;
      IList<ListItemType> asList = value as IList<ListItemType>;
      if (asList != null) {
        result = ChangeValue(sender, asList);
      }
      else {
        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "{0}-{1} : bad method parameter \"{2}\" value.", GetType().FullName, "From", "value"));
      }
      return result;
    }

    protected override bool FromString(object sender, string value) {
      return ChangeValueFromString(sender, value);
    }

    /// <summary>
    /// Null or empty text clears the list through ChangeValue. Otherwise an append string is merged
    /// with a copy of the current items, so the combined list still passes the equality and range
    /// checks; for example, stored [1] with "+{2}" gives [1,2]. Text without braces returns false.
    /// </summary>
    protected bool ChangeValueFromString(object sender, string value) {
      bool result = false;
      IList<ListItemType> tmpValue;
      bool strValueIsNullOrEmpty = true;
      if (value != null) {
        strValueIsNullOrEmpty = String.IsNullOrEmpty(value);
      }
      if (!strValueIsNullOrEmpty) {
        ListConverter.ListData asListData = MyListConverter.ConvertStringToListData(value);
        Debug.Assert(asListData.IsValid, String.Format(CultureInfo.InvariantCulture, "{0}-{1} : value \"{2}\" has an invalid format for a list.", GetType().FullName, "ChangeValueFromString", value));
        if (asListData.IsValid) {
          if (asListData.Append) {
            tmpValue = new List<ListItemType>(InternalValue);
            foreach (ListItemType item in asListData.Items) {
              tmpValue.Add(item);
            }
          }
          else {
            tmpValue = asListData.Items;
          }
          result = ChangeValue(sender, tmpValue);
        }
      }
      else {
        tmpValue = new List<ListItemType>();
        result = ChangeValue(sender, tmpValue);
      }
      return result;
    }

    protected override bool FromHexString(object sender, string value) {
      string stringValue = Utilities._ConvertFromHexString(value);
      return FromString(sender, stringValue);
    }

    #endregion conversions

    /// <summary>
    /// Uses the item type's own Equals; it is virtual so that a subclass can compare items
    /// differently.
    /// </summary>
    public virtual bool ItemsAreEqual(ListItemType item1, ListItemType item2) {
      return item1.Equals(item2);
    }

    public class ListStringFormatDataClass {
      public string ListAppendFormat {
        get { return listAppendFormat; }
        set { listAppendFormat = value; }
      }
      private string listAppendFormat;

      public string ListStartFormat {
        get { return listStartFormat; }
        set { listStartFormat = value; }
      }
      private string listStartFormat;

      public string ListEndFormat {
        get { return listEndFormat; }
        set { listEndFormat = value; }
      }
      private string listEndFormat;

      public string ListItemSeparator {
        get { return listItemSeparator; }
        set { listItemSeparator = value; }
      }
      private string listItemSeparator;

      /// <summary>
      /// Defaults come from ListOfStringsAttribute's constants, the same values every converter in
      /// these files sets explicitly.
      /// </summary>
      public ListStringFormatDataClass() {
        listAppendFormat = ListOfStringsAttribute._ListAppendFormat;
        listStartFormat = ListOfStringsAttribute._ListStartFormat;
        listEndFormat = ListOfStringsAttribute._ListEndFormat;
        listItemSeparator = ListOfStringsAttribute._ItemSeparator;
      }

      public ListStringFormatDataClass(ListStringFormatDataClass sourceData) {
        listAppendFormat = sourceData.listAppendFormat;
        listStartFormat = sourceData.listStartFormat;
        listEndFormat = sourceData.listEndFormat;
        listItemSeparator = sourceData.listItemSeparator;
      }
    }

    /// <summary>
    /// Subclasses supply ConvertStringToItem and may override ConvertItemToString. The parse and
    /// print methods below read ListStringFormatData, so it has to be set first, as each subclass
    /// constructor does.
    /// </summary>
    public abstract class ListConverter {
      protected const string _FunctionNameConvertStringToListData = "ConvertStringToListData";
      protected const string _ParameterNameValue = "value";
      protected const string _FunctionNameConvertListDataToString = "ConvertListDataToString";
      protected const string _ErrorMsgBadItemStringFormat = "Bad item string format (\"{0}\") for ListConverter class method {1}.";

      public ListStringFormatDataClass ListStringFormatData {
        get { return listStringFormatData; }
        set { listStringFormatData = value; }
      }
      private ListStringFormatDataClass listStringFormatData;

      public virtual string ConvertItemToString(ListItemType item) {
        return item.ToString();
      }
      public abstract ConvertStringToItemResult ConvertStringToItem(string itemValue);
      public virtual ListData ConvertStringToListData(string value) {
        return ConvertStringToListData(value, false);
      }
      /// <summary>
      /// With isValidityTest true, items are still parsed but not stored, and Items stays null.
      /// Trace for "+{1§2}": Append is true and currentIndex is 1; "{" matches at index 1 and the
      /// text ends in "}", so the inner text is Substring(2, 6-1-1-1) = "1§2", which splits into
      /// "1" and "2".
      /// </summary>
      public virtual ListData ConvertStringToListData(string value, bool isValidityTest) {
        ListData result = new ListData();
        result.IsValid = true;
        if (!isValidityTest) {
          result.Items = new List<ListItemType>();
        }
        // A null value throws here; leading and trailing spaces are dropped before the markers are
        // looked for.
        string intermediateValue = value.Trim();
        int currentIndex = 0;
        result.Append = intermediateValue.StartsWith(listStringFormatData.ListAppendFormat);
        if (result.Append) {
          currentIndex += listStringFormatData.ListAppendFormat.Length;
        }
        int compareValue = String.Compare(listStringFormatData.ListStartFormat, 0, intermediateValue, currentIndex, listStringFormatData.ListStartFormat.Length);
        bool hasEndFormat = intermediateValue.EndsWith(listStringFormatData.ListEndFormat);
        if (compareValue == 0 && hasEndFormat) {
          // currentIndex + 1 steps past the one-character "{", and the length removes the append,
          // start and end markers; "{}" leaves an empty string and so a valid, empty list.
          string itemValue = intermediateValue.Substring(currentIndex + 1, intermediateValue.Length - currentIndex - listStringFormatData.ListStartFormat.Length - listStringFormatData.ListEndFormat.Length);
          bool strItemValueEmpty = String.IsNullOrEmpty(itemValue);
          if (!strItemValueEmpty) {
            int startIndex = 0;
            // search for a separator
            int index = itemValue.IndexOf(listStringFormatData.ListItemSeparator, startIndex);
            // Each pass takes the text from startIndex up to the next separator, or to the end
            // when none is left. A trailing separator adds no empty item: "{1§}" stops after "1"
            // because startIndex reaches the end. A leading separator, as in "{§1}", yields an
            // empty first item.
            while (true) {
              if (index < 0) {
                // last item runs up to the end
                index = itemValue.Length;
              }
              string item = itemValue.Substring(startIndex, index - startIndex);
              ConvertStringToItemResult convResult = ConvertStringToItem(item);
              Debug.Assert(convResult.IsValid, String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadItemStringFormat, item, _FunctionNameConvertStringToListData));
              if (convResult.IsValid) {
                if (!isValidityTest) {
                  result.Items.Add(convResult.Item);
                }
                startIndex = index + 1;
                if (startIndex < itemValue.Length) {
                  index = itemValue.IndexOf(listStringFormatData.ListItemSeparator, startIndex);
                }
                else {
                  break;
                }
              }
              else {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadItemStringFormat, item, _FunctionNameConvertStringToListData));
              }
            }
          }
        }
        else {
          result.IsValid = false;
        }
        return result;
      }
      /// <summary>
      /// Writes the start marker, the items joined by the separator, then the end marker; for
      /// example, [5,6,7] gives "{5§6§7}".
      /// </summary>
      public virtual string ConvertListDataToString(ListData listData) {
        StringBuilder sb = new StringBuilder();
        sb.Append(listStringFormatData.ListStartFormat);
        int count = listData.Items.Count;
        for (int index = 0; index < count; index++) {
          if (index > 0) {
            // use separator from second un
            sb.Append(listStringFormatData.ListItemSeparator);
          }
          ListItemType item = listData.Items[index];
          string itemStr = ConvertItemToString(item);
          sb.Append(itemStr);
        }
        sb.Append(listStringFormatData.ListEndFormat);

        return sb.ToString();
      }

      /// <summary>
      /// IsValid starts false, so a result made with the parameterless constructor counts as
      /// invalid until it is set.
      /// </summary>
      public class ConvertStringToItemResult {
        public ConvertStringToItemResult() {
        }

        public ConvertStringToItemResult(bool myIsValid, ListItemType myItem) {
          isValid = myIsValid;
          item = myItem;
        }

        public bool IsValid {
          get { return isValid; }
          set { isValid = value; }
        }
        private bool isValid = false;

        public ListItemType Item {
          get { return item; }
          set { item = value; }
        }

        private ListItemType item;
      }

      /// <summary>
      /// After a validity-test parse Items stays null, so only IsValid should be read then;
      /// AsString fills Items directly and leaves Append false.
      /// </summary>
      public class ListData {
        public bool IsValid {
          get { return isValid; }
          set { isValid = value; }
        }
        private bool isValid = false;

        public IList<ListItemType> Items {
          get { return items; }
          set { items = value; }
        }
        private IList<ListItemType> items = null;

        public bool Append {
          get { return append; }
          set { append = value; }
        }
        private bool append = false;
      }
    }
  }
}
