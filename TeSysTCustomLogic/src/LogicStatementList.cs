using System;
using System.Collections;

namespace TeSysTCustomLogic.LogicFunctions
{
    /// <devdoc>
    /// <para>
    ///   This Class performs 
    ///   the work of managing a list of objects of LogicStatement
    ///   that can be accessed by an ordinal index.
    /// </para>
    /// </devdoc>
    [Serializable()]
    public class LogicStatementList : CollectionBase, ICloneable
    {
        #region constructor/destructor

        public LogicStatementList()
        {
        }

        /// <summary>
        /// Adds the same statement instances, so the two lists share their items.
        /// </summary>
        public LogicStatementList(LogicStatementList val)
        {
            this.AddRange(val);
        }

        public LogicStatementList(LogicStatement[] val)
        {
            this.AddRange(val);
        }

        #endregion

        #region indexer

        /// <devdoc>
        /// <para>
        ///  The item at the specified index.
        /// </para>
        /// </devdoc>
        public LogicStatement this[int index]
        {
            get
            {
                return ((LogicStatement)(List[index]));
            }
            set
            {
                List[index] = value;
            }
        }

        #endregion

        #region methods

        /// <devdoc>
        /// <para>Adds an object of type LogicStatement 
        /// to the end of the <see cref='LogicStatementList'/>
        /// .</para>
        /// </devdoc>
        public int Add(LogicStatement val)
        {
            return List.Add(val);
        }

        /// <devdoc>
        /// <para>Provides the ability to add an array of LogicStatement objects 
        ///    to the end of the <see cref='LogicStatementList'/> 
        ///   collection.</para>
        /// </devdoc>
        public void AddRange(LogicStatement[] val)
        {
            for (int i = 0; i < val.Length; i++)
            {
                this.Add(val[i]);
            }
        }

        /// <devdoc>
        /// <para>Provides the ability to add an <see cref='LogicStatementList'/> 
        ///    to the end of the <see cref='LogicStatementList'/> 
        ///   collection.</para>
        /// </devdoc>
        public void AddRange(LogicStatementList val)
        {
            for (int i = 0; i < val.Count; i++)
            {
                this.Add(val[i]);
            }
        }

        /// <devdoc>
        /// <para>
        /// Gets a value indicating whether the 
        ///   <see cref='LogicStatementList'/> contains a specific <see cref='LogicStatement'/>
        ///   .</para>
        /// </devdoc>
        public bool Contains(LogicStatement val)
        {
            return List.Contains(val);
        }

        /// <devdoc>
        /// <para>
        /// Copies the <see cref='LogicStatementList'/> values to a one-dimensional 
        /// <see cref='System.Array'/> instance at the
        /// specified index.
        /// </para>
        /// </devdoc>
        public void CopyTo(LogicStatement[] array, int index)
        {
            List.CopyTo(array, index);
        }

        /// <devdoc>
        /// <para>
        /// Returns the index of a <see cref='LogicStatement'/> in 
        ///    the <see cref='LogicStatementList'/> .</para>
        /// </devdoc>
        public int IndexOf(LogicStatement val)
        {
            return List.IndexOf(val);
        }

        /// <devdoc>
        /// <para>Inserts a <see cref='LogicStatement'/> into
        /// the list at the specified index
        /// .</para>
        /// </devdoc>
        public void Insert(int index, LogicStatement val)
        {
            List.Insert(index, val);
        }

        /// <devdoc>
        ///    Returns an enumerator that can iterate through 
        ///    the <see cref='LogicStatementList'/> .
        /// </devdoc>
        public new LogicStatementEnumerator GetEnumerator()
        {
            return new LogicStatementEnumerator(this);
        }

        /// <summary>
        /// Removing a statement that is not in the list does nothing.
        /// </summary>
        public void Remove(LogicStatement val)
        {
            if (List.Contains(val))
                List.Remove(val);
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Deep copy: each statement is cloned, so changes to the copy do not touch the original
        /// items.
        /// </summary>
        public object Clone()
        {
            LogicStatementList items = new LogicStatementList();
            foreach (LogicStatement val in List)
            {
                items.Add((LogicStatement)val.Clone());
            }
            return items;
        }

        #endregion
    }

    /// <summary>
    /// Typed wrapper around the list's own enumerator.
    /// </summary>
    public class LogicStatementEnumerator : IEnumerator
    {
        private IEnumerator baseEnumerator;
        private IEnumerable collection;

        public LogicStatementEnumerator(LogicStatementList mappings)
        {
            this.collection = mappings;
            this.baseEnumerator = collection.GetEnumerator();
        }


        public LogicStatement Current
        {
            get
            {
                return (LogicStatement)baseEnumerator.Current;
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return baseEnumerator.Current;
            }
        }

        public bool MoveNext()
        {
            return baseEnumerator.MoveNext();
        }

        public void Reset()
        {
            baseEnumerator.Reset();
        }
    }



}
