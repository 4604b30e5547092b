/*
 * Keeps a register value in three synchronized views: a numeric inner attribute built by a
 * type-specific factory, one BooleanAttribute per named bit at a register position, and named
 * fields whose value is assembled from an ordered list of bit ids. Handlers subscribed to each
 * view's ValueChanged propagate changes from the inner value to the bits, from the bits to the
 * inner value and the fields, and from the fields to the bits. Three flags record which
 * propagation is running, so a change echoed back to its source is not pushed again. Subclasses
 * supply the conversions between the base type, bytes and BitArray.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using Tools;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Attributes
{
    public abstract class RegisterTemplateAttribute<BaseType>
    : RegisterBaseAttribute{
        #region protected methods
        /// <summary>
        /// Called with the whole register's bits and with each field's bits in field order.
        /// </summary>
        protected abstract object ConvertBitArrayToBaseTypeValue(BitArray bitArray);
        protected abstract byte[] GetInternalValueInByteArray();
        protected abstract byte[] GetFiedlValueInByteArray(FieldAttribute field);
        #endregion
        
        #region ctor
        protected RegisterTemplateAttribute(IDataType type, String myId, Boolean asConstant,
            String initialValue, DataType attributeFactory)
            :base(type, myId, asConstant, initialValue){
            bitsByIdDico = new Dictionary<String, BitAttribute>();
            fieldsByIdDico = new Dictionary<String, FieldAttribute>();
            // Only a RegisterDataTypeTemplate of the same base type supplies bit and field
            // definitions; any other type leaves both dictionaries empty, so the register has no
            // bit or field children.
            RegisterDataTypeTemplate<BaseType> registerType = type as RegisterDataTypeTemplate<BaseType>;
            if(registerType!=null){
                #region build bits structures
                foreach(Bit bit in registerType.BitsList){
                    BitAttribute bitAttribute = new BitAttribute();
                    bitAttribute._id = bit._id;
                    bitAttribute._registerPosition = bit._registerPosition;
                    // Each bit starts false with the boolean type's range and is subscribed once
                    // stored; duplicate bit ids make Dictionary.Add throw ArgumentException.
                    Attribute boolAttribute = BooleanTypeFactory._BooleanType.InstantiateAttribute(bitAttribute._id, false, 
                        "false");
                    boolAttribute.UpdateRange(BooleanTypeFactory._BooleanType.GetRange());
                    bitAttribute._boolAttribute = (BooleanAttribute)boolAttribute;
                    bitsByIdDico.Add(bitAttribute._id, bitAttribute);
                    boolAttribute.ValueChanged += new IAttributeValueChangedHandler(booleanAttribute_ValueChanged);
                }
                #endregion
                #region build fields structures
                foreach (Field field in registerType.FieldsList){
                    FieldAttribute fieldAttribute = new FieldAttribute();
                    fieldAttribute._bitsIdList = new List<String>();
                    fieldAttribute._id = field._id;
                    // Field values come from the same factory as the register value and start at
                    // "0"; the bit id list is copied, and its order sets the weights: list
                    // position i is bit i of the field value.
                    Attribute attribute = attributeFactory.InstantiateAttribute(fieldAttribute._id, false, 
                        "0");
                    attribute.UpdateRange(attributeFactory.GetRange());
                    fieldAttribute._value = attribute;
                    foreach (String bitId in field._bitsIdList)
                    {
                        fieldAttribute._bitsIdList.Add(bitId);
                    }
                    fieldsByIdDico.Add(fieldAttribute._id, fieldAttribute);
                    fieldAttribute._value.ValueChanged += new IAttributeValueChangedHandler(fieldAttribute_ValueChanged);
                }
                #endregion
            }
            // An empty initial value is treated as "0".
            String registerInitialValue = "0";
            if (!initialValue.Equals(String.Empty)){
                registerInitialValue = initialValue;
            }
            internalValue = attributeFactory.InstantiateAttribute(myId,false, registerInitialValue);
            // Bits are loaded from the initial value while IsInternalValueUpdating is set, so the
            // bit handlers recompute the fields but do not write back into the inner value; the
            // inner value's own handler is subscribed only afterwards.
            IsInternalValueUpdating = true;
            UpdateBitsValuesFromInternalValue();
            IsInternalValueUpdating = false;
            internalValue.ValueChanged += new IAttributeValueChangedHandler(internalValue_ValueChanged);
            // Flags the nearest IParameter above Parent as modified from default; if there is no
            // such ancestor, nothing happens.
            IParameter param = this.Parent as IParameter;
            IElement elem = this.Parent;
            while (param == null && elem != null ){
                elem = elem.Parent;
                param = elem as IParameter;
            }
            if (param != null){
                param.IsModifiedFromDefault = true;
            }
        }
        #endregion

        #region event handlers
        /// <summary>
        /// The inner value changed: unless the bits started the change, push it out to the bits,
        /// then notify this register's listeners whichever view the change began in.
        /// </summary>
        private void internalValue_ValueChanged
        (Object sender, IAttribute attribute){
            IsInternalValueUpdating = true;
            if (!IsBitsUpdating){
                UpdateBitsValuesFromInternalValue();
            }
            NotifyValueChanged(sender);
            IsInternalValueUpdating = false;
        }
        /// <summary>
        /// A bit changed: rebuild the inner value from all bits unless the inner value is driving
        /// the update, and recompute all fields unless a field is driving it. For example, a field
        /// write sets bits, which update the inner value but skip the fields.
        /// </summary>
        private void booleanAttribute_ValueChanged
        (Object sender, IAttribute attribute){
            IsBitsUpdating = true;
            if (!IsInternalValueUpdating){
                UpdateInternalValueFromBitsValues();
            }
            if (!IsFieldsUpdating){
                UpdateFieldsValuesFromBitsValues();
            }
            IsBitsUpdating = false;
        }
        /// <summary>
        /// A field changed: rewrite the bits of every field from the fields' current values, unless
        /// the bits are driving the update.
        /// </summary>
        private void fieldAttribute_ValueChanged
        (Object sender, IAttribute attribute){
            IsFieldsUpdating = true;
            if (!IsBitsUpdating){
                UpdateBitsValuesFromFieldsValues();
            }
            IsFieldsUpdating = false;
        }
        #endregion

        #region internal and protected methods
        protected void UpdateBitsValuesFromInternalValue()
        {
            // A BitArray built from bytes puts bit 0 of byte 0 at index 0, so on a little-endian
            // machine index i is register position i; a UInt16 value of 5 sets positions 0 and 2.
            Byte[] registerValue = GetInternalValueInByteArray();
            System.Collections.BitArray intBitArray =
                new System.Collections.BitArray(registerValue);
        
            for (Int32 register_pos = 0; register_pos < intBitArray.Count; register_pos++){
                // A linear search for the bit at this position updates only the first match and
                // skips positions with no bit; bits that already match are left alone, so they
                // raise no change.
                foreach (KeyValuePair<String, BitAttribute> keyValuePair in BitsByIdDico){
                    BitAttribute bit = keyValuePair.Value;
                    if (bit._registerPosition == register_pos){
                        if (intBitArray[register_pos] != 
                            bit._boolAttribute.Value){
                            // Each bit gets the register's Parent before it changes, so its walk
                            // to the owning IParameter starts from the same element as the
                            // register's.
                            bit._boolAttribute.Parent = this.Parent;
                            bit._boolAttribute.ChangeFrom(this, intBitArray[register_pos]);
                        }
                        break;
                    }
                }
            }
        }
        protected void UpdateInternalValueFromBitsValues(){
            // The array is sized to the register width (16 bits for a UInt16 register); positions
            // with no defined bit come out 0 in the rebuilt value.
            System.Collections.BitArray bits = new System.Collections.BitArray(Value.AsBytes().Length*8);
            foreach (KeyValuePair<String, BitAttribute> keyValuePair in BitsByIdDico){
                keyValuePair.Value._boolAttribute.Parent = this.Parent;
                bits[keyValuePair.Value._registerPosition] = keyValuePair.Value._boolAttribute.Value;
            }
            InternalValue.ChangeFrom(this, ConvertBitArrayToBaseTypeValue(bits));
        }
        protected void UpdateFieldsValuesFromBitsValues(){
            foreach (KeyValuePair<String, FieldAttribute> keyValuePair in FieldsByIdDico){
                FieldAttribute field = keyValuePair.Value;
                // Field bit i comes from the bit named at list index i: for the list [b3, b4] with
                // b3 true and b4 false the field value is 1, and with both true it is 3.
                BitArray bitArray = new BitArray(field._bitsIdList.Count);
                for (Int32 indexOfBit = 0; indexOfBit < bitArray.Count; indexOfBit++){
                    String bitId = field._bitsIdList[indexOfBit];
                    BitsByIdDico[bitId]._boolAttribute.Parent = this.Parent;
                    bitArray[indexOfBit] = BitsByIdDico[bitId]._boolAttribute.Value;
                }
                Object value = ConvertBitArrayToBaseTypeValue(bitArray);
                // The field is set through its text form, such as "3".
                field._value.ChangeFromString(this, value.ToString());
            }
        }
        protected void UpdateBitsValuesFromFieldsValues(){
            foreach (KeyValuePair<String, FieldAttribute> keyValuePair in FieldsByIdDico){
                FieldAttribute field = keyValuePair.Value;
                // Only as many low bits of each field value as the field lists are written, and
                // higher bits are dropped: 5 in a two-bit field writes true, false.
                Byte[] regValues = GetFiedlValueInByteArray(field);
                BitArray registerBits = new BitArray(regValues);
                Int32 bitsCount = field._bitsIdList.Count;
                for (Int32 indexOfBit = 0; indexOfBit < bitsCount 
                    && indexOfBit < registerBits.Count; indexOfBit++){
                    String bitId = field._bitsIdList[indexOfBit];
                    BitsByIdDico[bitId]._boolAttribute.Parent = this.Parent;
                    BitsByIdDico[bitId]._boolAttribute.ChangeFrom(this, registerBits[indexOfBit]);
                }
            }
        }
        #endregion

        #region Attributes
        /// <summary>
        /// Holds the register's numeric value; the constructor subscribes
        /// internalValue_ValueChanged to this specific object.
        /// </summary>
        private IAttribute internalValue;
        /// <summary>
        /// Guard flags for the three propagation directions; each handler sets its own flag on
        /// entry and clears it on exit, and they are plain booleans, not counters.
        /// </summary>
        private Boolean isBitsUpdating = false;
        private Boolean isInternalValueUpdating = false;
        private Boolean isFieldsUpdating = false;
        private Dictionary<String, BitAttribute> bitsByIdDico;
        private Dictionary<String, FieldAttribute> fieldsByIdDico;
        #endregion

        #region public properties
        public override IAttribute Value
        {
            get { return InternalValue; }
            set {
                // Assignment forwards to the inner attribute's ChangeFrom instead of replacing it,
                // so its subscription and the bit and field sync stay in place.
                InternalValue.ChangeFrom(null, value);
            }
        }
        #endregion

        #region private properties
        protected IAttribute InternalValue{
            get{
                lock(this){ 
                    return internalValue;
                }
            }
            set{
                lock(this){
                    internalValue = value;
                }
            }
        }
        private Dictionary<String, BitAttribute> BitsByIdDico{
            get{
                lock(this){
                    return bitsByIdDico;
                }
            }
            set{
                lock(this){
                    bitsByIdDico = value;
                }
            }
        }
        private Dictionary<String, FieldAttribute> FieldsByIdDico{
            get{
                lock(this){
                    return fieldsByIdDico;
                }
            }
            set{
                lock(this){
                    fieldsByIdDico = value;
                }
            }
        }
        private Boolean IsBitsUpdating
        {
            get {
                lock (this){
                    return isBitsUpdating;
                }
            }
            set
            {
                lock (this){
                    isBitsUpdating = value;
                }
            }
        }
        private Boolean IsInternalValueUpdating
        {
            get
            {
                lock (this)
                {
                    return isInternalValueUpdating;
                }
            }
            set
            {
                lock (this)
                {
                    isInternalValueUpdating = value;
                }
            }
        }
        private Boolean IsFieldsUpdating
        {
            get
            {
                lock (this)
                {
                    return isFieldsUpdating;
                }
            }
            set
            {
                lock (this)
                {
                    isFieldsUpdating = value;
                }
            }
        }
        #endregion

        #region override abstract Attribute methods
        public override String AsHexString()
        {
            return InternalValue.AsHexString();
        }
        public override String AsString()
        {
            return InternalValue.AsString();
        }
        public override Object AsObject()
        {
            return InternalValue.AsObject();
        }
        /// <summary>
        /// Writes go to the inner attribute; the bits, the fields and this register's notification
        /// follow through internalValue_ValueChanged.
        /// </summary>
        protected override Boolean From(Object sender, Object value)
        {
            return InternalValue.ChangeFrom(sender, value);
        }
        protected override Boolean FromString(Object sender, String value)
        {
            return InternalValue.ChangeFromString(sender, value);
        }
        protected override Boolean FromHexString(Object sender, String value)
        {
            return InternalValue.ChangeFromHexString(sender, value);
        }
        /// <summary>
        /// BIT and FIELD children are looked up by id and given this register's Parent before being
        /// returned; unknown ids and other child types fall back to the base lookup.
        /// </summary>
        protected override IElement getIdentifiedChild(string childType, string childId)
        {
            IElement el = null;
            switch (childType)
            {
                case "BIT":
                    if (BitsByIdDico.ContainsKey(childId))
                    {
                        BitsByIdDico[childId]._boolAttribute.Parent = this.Parent;
                        el = BitsByIdDico[childId]._boolAttribute;
                    }
                    break;
                case "FIELD":
                    if (FieldsByIdDico.ContainsKey(childId))
                    {
                        FieldsByIdDico[childId]._value.Parent = this.Parent;
                        el = FieldsByIdDico[childId]._value;
                    }
                    break;
            }
            return el ?? base.getIdentifiedChild(childType, childId);
        }
        public override void UpdateRange(string rangeAsString)
        {
            // Applied to the inner attribute too, so writes forwarded to it are checked against
            // the same range.
            base.UpdateRange(rangeAsString);
            ((Attribute)InternalValue).UpdateRange(rangeAsString);
        }
        #endregion
    }
}
