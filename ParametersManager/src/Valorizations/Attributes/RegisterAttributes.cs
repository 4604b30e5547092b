namespace ParametersManager.Valorizations.Attributes {
   using System;
   using ParametersManager.Descriptors.DataTypes;

   /// <summary>
   /// Attributes for register childs.
   /// </summary>
   public class RegisterTemplateAttributeConstants {
      /// <summary>
      /// Value of field type for field of register.
      /// </summary>
      public const string ElementTypeBit = "BIT";
      /// <summary>
      /// Elements of a register are typed by these two strings, "BIT" or "FIELD".
      /// </summary>
      public const string ElementTypeField = "FIELD";
   }

   /// <summary>
   /// Attribute base class for a register
   /// </summary>
   public abstract class RegisterBaseAttribute : Attribute {
      /// <summary>
      /// Only passes everything to the base; derived registers provide the stored attribute through
      /// Value.
      /// </summary>
      protected RegisterBaseAttribute(IDataType myDataType, string myId, bool asConstant, string myInitialValue)
         : base(myDataType, myId, asConstant, myInitialValue) {
      }





      /// <summary>
      /// Access to the attribut stored.
      /// When this attribut is deleted, the attribut is deleted from the parent too.
      /// This attribut is set from the parent's parameter.
      /// </summary>
      public abstract IAttribute Value {
         // Implementations must expose the attribute held for the register.
         get;
         set;
      }

   }
}
