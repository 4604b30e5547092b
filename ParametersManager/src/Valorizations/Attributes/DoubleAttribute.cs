/*
 * Holds one double for a parameter element and lets it be read and written as a number, as
 * invariant-culture text, or as hexadecimal text of its 64-bit pattern; it can also be stepped up
 * or down. The Value setter, From, FromString and FromHexString all end in ChangeValue.
 * ChangeValue stores the number under the instance lock, flags the nearest enclosing parameter as
 * modified from its default and raises the change notification. Writing a value equal to the
 * stored one does nothing.
 */
namespace ParametersManager.Valorizations.Attributes {
   using System;
   using System.Globalization;
   using ParametersManager.Descriptors.DataTypes;
   using ParametersManager.Valorizations.Parameters;

   public class DoubleAttributeConstants {

      /// <summary>
      /// Formats an integer as lowercase hexadecimal; it is applied to the 64-bit pattern of the
      /// double, not to the double itself.
      /// </summary>
      public const string StringHexadecimalFormat = "{0:x}";
   }

   public sealed class DoubleAttribute : Attribute, IIncrementable {
      private double internalValue;

      public DoubleAttribute(IDataType type,
                             string myId,
                             bool asConstant,
                             string initialValue)
         : base(type, myId, asConstant, initialValue) {
         // The field starts at 0, so initial text that does not parse leaves the value at 0, and
         // the false result is ignored here.
         ChangeValueFromString(null, initialValue);
      }

      public Double Value {
         get {
            return InternalValue;
         }
         set {
            ChangeValue(null, value);
         }
      }

      /// <summary>
      /// Reads and writes through this property are serialized on the instance lock.
      /// </summary>
      private Double InternalValue {
         get {
            lock (this) {
               return internalValue;
            }
         }

         set {
            lock (this) {
               internalValue = value;
            }

         }
      }

      private void ChangeValue(object sender, Double newValue) {
         // NaN never equals itself, so assigning NaN always counts as a change and notifies again.
         if (InternalValue != newValue) {
            InternalValue = newValue;
            // La valeur d'entrée a changé.
            // On ne change pas la valeur du parent (qui stocke la valeur) afin d'éviter la récursivité.
            // l'attribut est défini dans un autre attribut ? (ArrayAttribute)
            IParameter parameter = Parent as IParameter;
            // Climbs the parent chain to the first element that is a parameter, so an attribute
            // nested inside another attribute still flags its owning parameter; with no such
            // ancestor nothing is flagged.
            IElement parent = Parent;
            while (parameter == null && parent != null) {
               parameter = parent as IParameter;
               parent = parent.Parent;
            }
            if (parameter != null) {
               // il n'y a pas de contrôle ici comme les autres attributs, la valeur d'entrée est le vrai élément stocké dans "Value".
               parameter.IsModifiedFromDefault = true;
            }
            NotifyValueChanged(sender);
         }
      }

      public override string AsHexString() {
         // Example: 1.0 has the bit pattern 0x3FF0000000000000, which gives "3ff0000000000000";
         // FromHexString turns that text back into 1.0.
         return string.Format(CultureInfo.InvariantCulture, DoubleAttributeConstants.StringHexadecimalFormat, BitConverter.DoubleToInt64Bits(InternalValue));
      }

      public override string AsString() {
         return InternalValue.ToString(CultureInfo.InvariantCulture);
      }

      protected override bool From(object sender, object value) {
         bool result;
         try {
            ChangeValue(sender, System.Convert.ToDouble(value, CultureInfo.InvariantCulture));
            result = true;
         } catch {
            result = false;
         }
         return result;
      }

      protected override bool FromString(object sender, string value) {
         return ChangeValueFromString(sender, value);
      }

      /// <summary>
      /// Change the value from its string representation.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="value"></param>
      /// <returns></returns>
      private bool ChangeValueFromString(object sender, string value) {
         double newValue;
         bool result = Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out newValue);
         if (result) {
            ChangeValue(sender, newValue);
         }
         return result;
      }

      protected override bool FromHexString(object sender, string value) {
         bool result = false;
         try {
            // The text is read as a two's-complement long, so a pattern with the sign bit set,
            // such as that of -1.0, comes back negative and round-trips; text that fails to parse
            // is caught and leaves the value unchanged.
            double newValue = BitConverter.Int64BitsToDouble(long.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            ChangeValue(sender, newValue);
            result = true;
         } catch {

         }
         return result;
      }

      public override object AsObject() {
         return InternalValue;
      }

      public bool Increment(object sender, object step) {
         return AddStep(sender, step, true);
      }

      public bool Decrement(object sender, object step) {
         return AddStep(sender, step, false);
      }

      private bool AddStep(object sender, object step, bool add) {
         bool result = true;
         Double specificStep = 0;
         // test if step is a decimal
         try {
            specificStep = Convert.ToDouble(step);
         } catch (Exception) {
            result = false;
         }
         // calculate the new value
         object calculatedValue = null;
         if (result) {
            try {
               if (add) {
                  calculatedValue = internalValue + specificStep;
               } else {
                  calculatedValue = internalValue - specificStep;
               }
            } catch (Exception) {
               result = false;
            }
         }
         // set the new value
         if (result) {
            result = ChangeFrom(sender, calculatedValue);
         }
         return result;
      }
   }
}
