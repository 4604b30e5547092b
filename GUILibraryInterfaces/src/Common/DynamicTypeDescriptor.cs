/*
 * Builds property descriptors whose attributes can depend on the object's current state.
 * GetProperties reflects every public instance property and copies its attributes. For each
 * DependsOnPropertyAttribute, it asks that attribute to read another property of the same object
 * and return a concrete attribute in its place. DynamicReadonlyAttribute turns the value read into
 * ReadOnly, and DynamicBrowsableAttribute turns it into Browsable. The lookup runs on every call,
 * so the result follows the object's state at the moment of the call.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace GUILibraryInterfaces.Common
{
   public class DynamicTypeDescriptor
    {
       /// <summary>
       /// Example: for an ActionProperty whose ActionType is Synchronous,
       /// DynamicBrowsable("HasAsyncTypeFlag") on AsynchronousServiceId reads false and is replaced
       /// by Browsable(false).
       /// </summary>
       public static PropertyDescriptorCollection GetProperties(object component)
            {               
                //the "magic" is here
                PropertyInfo[] infos = component.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                ArrayList props = new ArrayList(infos.Length);
                //evaluates all DependOn-attributes
                foreach(PropertyInfo info in infos)
                {
                    ArrayList attrs = new ArrayList();
                    // Inherited attributes are included. Any attribute not derived from
                    // DependsOnPropertyAttribute is kept as it is.
                    foreach (Attribute a in info.GetCustomAttributes(true))
                    {
                        //is it one of our own attributes?
                        if(a is DependsOnPropertyAttribute)
                            attrs.Add(((DependsOnPropertyAttribute)a).Evaluate(component));
                        else
                            attrs.Add(a);
                    }
                    props.Add(new PropertyInfoDescriptor(info, (Attribute[])attrs.ToArray(typeof(Attribute))));
                }
                return new PropertyDescriptorCollection((PropertyDescriptor[])props.ToArray(typeof(PropertyDescriptor)));
            }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public abstract class DependsOnPropertyAttribute : Attribute
    {
        private string _property;
        /// <summary>
        /// Null for a plain property. When the indexed constructor is used, it is a one-element
        /// array holding the index, which is passed on to GetValue.
        /// </summary>
        private object[] _index;

        protected abstract Attribute OnEvaluateCoplete(object value);

        protected DependsOnPropertyAttribute(string property)
        {
            _property = property;
            _index = null;
        }

        protected DependsOnPropertyAttribute(string property, int index)
        {
            _property = property;
            _index = new object[]{index};
        }

        /// <summary>
        /// Reads the named property from container and hands its value to the subclass, or null
        /// when no public property has that name.
        /// </summary>
        public Attribute Evaluate(object container)
        {
            return OnEvaluateCoplete(RuntimeEvaluator.Eval(container, _property, _index));
        }

        private class RuntimeEvaluator
        {
            public static object Eval(object container, string property, object[] index)
            {
                PropertyInfo next = container.GetType().GetProperty(property);
                if (next != null)
                    return next.GetValue(container, index);
                else
                    return null;
            }
        }
    }
  
   public class DynamicReadonlyAttribute : DependsOnPropertyAttribute
    {
        public DynamicReadonlyAttribute(string property) : base(property){}

        public DynamicReadonlyAttribute(string property, int index) : base(property,index){}

        protected override Attribute OnEvaluateCoplete(object value)
        {
            Attribute ret;
            try
            {
                // Null, as from a missing property, means not read-only. A value that is not a
                // bool fails the cast and falls into the catch, which also gives ReadOnly(false).
                if (value == null) value = false;
                ret = new ReadOnlyAttribute((bool)value);
            }
            catch
            {
                ret = new ReadOnlyAttribute(false);
            }
            return ret;
        }
    }

   public class DynamicBrowsableAttribute : DependsOnPropertyAttribute
    {
        public DynamicBrowsableAttribute(string property) : base(property){}

        public DynamicBrowsableAttribute(string property, int index) : base(property,index){}

        protected override Attribute OnEvaluateCoplete(object value)
        {
            Attribute ret;
            //If null --> Dynamic Property is visible
            try 
            { 
                // A value that is not a bool fails the cast, and the catch also leaves the
                // property visible.
                if (value == null) value = true; 
                ret = new BrowsableAttribute((bool)value);
            }
            catch
            {
                ret = new BrowsableAttribute(true);
            }
            return ret;
        }
    }
}
