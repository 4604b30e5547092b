/*
 * Pairs an enum id from the device model with a display label that follows a label attribute. The
 * label is read at construction and refreshed whenever the attribute raises ValueChanged. Equality
 * and hashing use only the id, so two objects with the same id compare equal whatever their
 * labels. The == and != operators route through Equals(EnumDataObject).
 */
using System;
using ParametersManager.Valorizations.Attributes;
using System.Diagnostics;

namespace ScopeGUI.Architecture.ScopeModel
{
    public sealed class EnumDataObject : IDisposable
    {
        private readonly string id;

        private IAttribute labelAttribute;
        private string label;

        private bool disposed;

        public EnumDataObject(string id, IAttribute labelAttribute)
        {
            Debug.Assert(id != null);
            Debug.Assert(labelAttribute != null);

            this.id = id;
            this.labelAttribute = labelAttribute;

            // Debug asserts vanish in release builds, so this check keeps a null attribute from
            // being dereferenced; the label then stays null and Label returns the id.
            if (labelAttribute != null)
            {
                this.label = labelAttribute.AsString();

                this.labelAttribute.ValueChanged += new IAttributeValueChangedHandler(labelAttribute_ValueChanged);
            }
        }

        /// <summary>
        /// A label set through the property is replaced the next time this handler runs; a null
        /// attribute argument leaves the label unchanged.
        /// </summary>
        private void labelAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                this.label = attribute.AsString();
            }
        }

        /// <summary>
        /// Gets the PM-Id of the related device model enum
        /// </summary>
        public string Id
        {
            get { return id; }
        }

        /// <summary>
        /// Gets/Sets the string representation of the enum.
        /// </summary>
        public string Label
        {
            set { label = value; }
            // A null or empty label falls back to the id.
            get { return string.IsNullOrEmpty(label) ? id : label; }
        }

        #region Equality

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // Requires the exact runtime type, so only another EnumDataObject reaches the id
            // comparison.
            if (obj.GetType() != typeof (EnumDataObject))
                return false;

            return Equals((EnumDataObject) obj);
        }

        public bool Equals(EnumDataObject obj)
        {
            if (ReferenceEquals(obj, null))
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            //same class id (strings)?
            return obj.Id == id;
        }

        public override int GetHashCode()
        {
            // Consistent with Equals because both use only the id.
            return id.GetHashCode();
        }

        #endregion // Equality

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once; the disposed flag makes later calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    this.labelAttribute = null;
                }
                disposed = true;
            }
        }

        #region << MACROS >>

        /// <summary>
        /// Two nulls or the same reference are equal; a null left with a non-null right gives
        /// false; otherwise left.Equals(right) compares the ids.
        /// </summary>
        public static bool operator ==(EnumDataObject left, EnumDataObject right)
        {
            bool result = false;

            if (ReferenceEquals(left, right))
            {
                result = true;
            }
            else
            {
                if (!ReferenceEquals(left, null))
                {
                    result = left.Equals(right);
                }
            }
            return result;
        }

        /// <summary>
        /// Each branch returns the opposite of the == operator: both null gives false, only left
        /// null gives true, and otherwise the result is the negated Equals.
        /// </summary>
        public static bool operator !=(EnumDataObject left, EnumDataObject right)
        {
            bool result = true;

            if (ReferenceEquals(left, right))
            {
                result = false;
            }
            else
            {
                if (!ReferenceEquals(left, null))
                {
                    result = !left.Equals(right);
                }
            }
            return result;
        }

        #endregion
    }
}
