/*
 * Keeps an in-memory registry of IAccessible elements under three indexes: a unique string id, any
 * number of family names, and every type the element's runtime type derives from or implements.
 * Registering fills the indexes, UnregisterElement empties them again and drops family and type
 * keys left empty, and the getters return new lists, so callers cannot alter the indexes.
 * Dictionary and List are not synchronized, so concurrent use needs outside locking.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ArchitectureLayer.Architecture.ElementsProvider
{
    public class ElementsProvider
    {
        /// <summary>
        /// Each key maps to the elements whose runtime type is that type or derives from or
        /// implements it; a key exists only while its list is non-empty.
        /// </summary>
        private readonly Dictionary<Type, List<IAccessible>> elementsByType;
        private readonly Dictionary<string, IAccessible> elementsById;
        private readonly Dictionary<string, List<IAccessible>> elementsByFamily;

        public ElementsProvider()
        {
            this.elementsById = new Dictionary<string, IAccessible>();
            this.elementsByFamily = new Dictionary<string, List<IAccessible>>();
            this.elementsByType = new Dictionary<Type, List<IAccessible>>();
        }

        public void RegisterElement(string objectId, IAccessible objectToRegister)
        {
            Debug.Assert(!string.IsNullOrEmpty(objectId));
            Debug.Assert(objectToRegister != null);

            // Type indexing runs before the id is added; with asserts compiled out, a duplicate id
            // makes Add throw ArgumentException while the type entries stay.
            RegisterByType(objectToRegister);
            Debug.Assert(!this.elementsById.ContainsKey(objectId));
            this.elementsById.Add(objectId, objectToRegister);
        }

        public void RegisterElement(string elementId, IAccessible elementToRegister, IEnumerable<string> familiesName)
        {
            Debug.Assert(!string.IsNullOrEmpty(elementId));
            Debug.Assert(elementToRegister != null);

            this.RegisterElement(elementId, elementToRegister);

            // A null family list registers by id and type only; a name repeated in the list adds
            // the element to that family once per occurrence.
            if (familiesName != null)
            {
                List<IAccessible> familyList;

                foreach (var familyName in familiesName)
                {
                    if (!this.elementsByFamily.ContainsKey(familyName))
                    {
                        familyList = new List<IAccessible>();
                        this.elementsByFamily.Add(familyName, familyList);
                    }
                    else
                    {
                        familyList = this.elementsByFamily[familyName];
                    }

                    familyList.Add(elementToRegister);
                }
            }
        }

        private void RegisterByType(IAccessible elementToRegister)
        {
            Type type = elementToRegister.GetType();
            this.RegisterByType(elementToRegister, type);
        }

        /// <summary>
        /// Walks the type, then recursively its base chain and every interface; GetInterfaces
        /// includes inherited interfaces, so the Contains check stops paths that reach a type
        /// already holding the element. Example: an instance of B, where B derives from A and A
        /// implements IAccessible, is filed under B, A, object and IAccessible, and the second path
        /// to IAccessible stops. Contains uses Equals, so distinct elements that compare equal are
        /// stored once.
        /// </summary>
        private void RegisterByType(IAccessible elementToRegister, Type type)
        {
            List<IAccessible> registeredElements = null;

            if (this.elementsByType.ContainsKey(type))
            {
                registeredElements = this.elementsByType[type];
            }
            else
            {
                registeredElements = new List<IAccessible>();
                this.elementsByType.Add(type, registeredElements);
            }

            if (!registeredElements.Contains(elementToRegister))
            {
                registeredElements.Add(elementToRegister);

                if (type.BaseType != null)
                {
                    this.RegisterByType(elementToRegister, type.BaseType);
                }

                Type[] interfaces = type.GetInterfaces();
                foreach (Type Interface in interfaces)
                {
                    this.RegisterByType(elementToRegister, Interface);
                }
            }
        }

        /// <summary>
        /// With asserts off, an unknown id makes the indexer throw KeyNotFoundException.
        /// </summary>
        public void UnregisterElement(string elementId)
        {
            Debug.Assert(this.elementsById.ContainsKey(elementId));

            IAccessible elementToUnregister = this.elementsById[elementId];

            this.UnregisterElementFromId(elementId);
            this.UnregisterElementFromFamily(elementToUnregister);
            Type type = elementToUnregister.GetType();
            Debug.Assert(this.elementsByType.ContainsKey(type));

            List<IAccessible> elementsList = this.elementsByType[type];
            Debug.Assert(elementsList.Contains(elementToUnregister));

            this.UnregisterByType(elementToUnregister, type);
        }

        private void UnregisterElementFromId(string elementId)
        {
            this.elementsById.Remove(elementId);
        }

        private void UnregisterElementFromFamily(IAccessible toUnregister)
        {
            // Emptied family names are removed after the loop because removing keys while
            // enumerating the dictionary throws InvalidOperationException.
            List<string> emptyFamilies = new List<string>();
            List<IAccessible> familyObjectsList = null;

            foreach (var keyValue in this.elementsByFamily)
            {
                if (keyValue.Value.Contains(toUnregister))
                {
                    familyObjectsList = keyValue.Value;
                    // Remove drops only the first occurrence, so an element added twice to a
                    // family keeps one entry there.
                    familyObjectsList.Remove(toUnregister);
                    if (familyObjectsList.Count == 0)
                    {
                        emptyFamilies.Add(keyValue.Key);
                    }
                }
            }

            foreach (var family in emptyFamilies)
            {
                this.elementsByFamily.Remove(family);
            }
        }

        private void UnregisterByType(IAccessible toUnregister, Type type)
        {
            if (this.elementsByType.ContainsKey(type))
            {
                List<IAccessible> elementsList = this.elementsByType[type];
                if (elementsList.Contains(toUnregister))
                {
                    elementsList.Remove(toUnregister);
                    if (elementsList.Count == 0)
                    {
                        this.elementsByType.Remove(type);
                    }

                    // Recursion goes on only below a type that still held the element, mirroring
                    // RegisterByType.
                    if (type.BaseType != null)
                    {
                        this.UnregisterByType(toUnregister, type.BaseType);
                    }

                    Type[] interfaces = type.GetInterfaces();
                    foreach (Type Interface in interfaces)
                    {
                        this.UnregisterByType(toUnregister, Interface);
                    }
                }
            }
        }

        /// <summary>
        /// Both checks are asserts only; with them off, an unknown id throws KeyNotFoundException
        /// and a wrong T throws InvalidCastException.
        /// </summary>
        public T GetElement<T>(string elementInstanceId) where T:IAccessible
        {
            Debug.Assert(this.elementsById.ContainsKey(elementInstanceId));

            IAccessible element = this.elementsById[elementInstanceId];

            Debug.Assert(typeof(T).IsAssignableFrom(element.GetType()));

            return (T)element;
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public IAccessible GetElement(string elementInstanceId)
        {
            IAccessible result = null;

            if (this.elementsById.ContainsKey(elementInstanceId))
            {
                result = this.elementsById[elementInstanceId];
            }
            return result;
        }

        /// <summary>
        /// An unknown family gives an empty list; a member not assignable to T throws
        /// InvalidCastException when asserts are off.
        /// </summary>
        public IList<T> GetElements<T>(string familyId) where T : IAccessible
        {
            List<T> result = new List<T>();

            if (this.elementsByFamily.ContainsKey(familyId))
            {
                foreach (var item in this.elementsByFamily[familyId])
                {
                    Debug.Assert(typeof(T).IsAssignableFrom(item.GetType()));
                    result.Add((T)item);
                }
            }
            return result;
        }

        /// <summary>
        /// Only the exact key typeof(T) is read, but since registration filed every base type and
        /// interface, GetElements&lt;IAccessible&gt;() returns every registered element.
        /// </summary>
        public IList<T> GetElements<T>() where T : IAccessible
        {
            List<T> result = new List<T>();

            if (this.elementsByType.ContainsKey(typeof(T)))
            {
                foreach (var item in this.elementsByType[typeof(T)])
                {
                    Debug.Assert(typeof(T).IsAssignableFrom(item.GetType()));
                    result.Add((T)item);
                }
            }
            return result;
        }

        /// <summary>
        /// True only while the family has a member, since emptied families are removed.
        /// </summary>
        public bool ContainsFamily(string familyName)
        {
            return this.elementsByFamily.ContainsKey(familyName);
        }

        public bool ContainsElement(string elementName)
        {
            return this.elementsById.ContainsKey(elementName);
        }
    }
}
