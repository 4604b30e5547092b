/*
 * Stores an ordered list of IView objects on CollectionBase; the typed members forward to its
 * List, whose hooks call OnValidate before each change. Any value that is not an IView, including
 * null, raises ArgumentException before the list changes.
 */
namespace TeSysTCustomLogic.LogicFunctions
{
    using System;
    using System.Collections;

    public class ViewList : CollectionBase
    {
        public IView this[int index]
        {
            get
            {
                // The cast holds because values reaching List pass OnValidate first.
                return (IView) List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Returns the new item's index, equal to the prior Count.
        /// </summary>
        public int Add(IView value)
        {
            return List.Add(value);
        }

        /// <summary>
        /// Lookups bypass the validation hooks; IndexOf returns -1 when absent.
        /// </summary>
        public bool Contains(IView value)
        {
            return List.Contains(value);
        }

        public int IndexOf(IView value)
        {
            return List.IndexOf(value);
        }

        public void Insert(int index, IView value)
        {
            List.Insert(index, value);
        }

        protected override void OnInsert(int index, object value)
        {
            if (!(value is IView))
            {
                throw new ArgumentException("value must be of type IView.", "value");
            }
        }

        protected override void OnRemove(int index, object value)
        {
            if (!(value is IView))
            {
                throw new ArgumentException("value must be of type IView.", "value");
            }
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (!(newValue is IView))
            {
                throw new ArgumentException("newValue must be of type IView.", "newValue");
            }
        }

        protected override void OnValidate(object value)
        {
            if (!(value is IView))
            {
                throw new ArgumentException("value must be of type IView.");
            }
        }

        /// <summary>
        /// A value not in the list makes CollectionBase throw ArgumentException.
        /// </summary>
        public void Remove(IView value)
        {
            List.Remove(value);
        }
    }
}
