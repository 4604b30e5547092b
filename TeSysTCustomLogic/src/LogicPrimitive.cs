using System;
using System.Collections;

namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Represents an instruction in the logic file.
	/// </summary>
	public class LogicPrimitive
	{
		#region Private Fields
		private LogicPrimitiveSchema schema = null;
		/// <summary>
		/// The array defaults to three slots. ToString reads NumberOfArguments entries from it, so
		/// a schema needing more arguments than the array holds throws IndexOutOfRangeException.
		/// </summary>
		private ushort[] arguments = new ushort[3];
		#endregion

		/// <summary>
		/// Default constructor
		/// </summary>
		public LogicPrimitive()
		{
		}

		#region Instance properties
		/// <summary>
		/// Gets or sets the Arguments.
		/// </summary>
		public ushort[] Arguments
		{
			get
			{
				return this.arguments;
			}
			set
			{
				this.arguments = value;
			}
		}
		/// <summary>
		/// Gets or sets the Logic Primitive Schema
		/// </summary>
		public LogicPrimitiveSchema Schema
		{
			get
			{
				return this.schema;
			}
			set
			{
				this.schema = value;
			}
		}
		#endregion

		/// <summary>
		/// The ToString()
		/// </summary>
		/// <returns></returns>
        public override string ToString()
        {
            string returnValue = string.Empty;
            returnValue = returnValue + this.schema.Mnemonic + "  ";
            for (int index = 0; index < Schema.NumberOfArguments; index++)
            {
                returnValue = returnValue + this.Arguments[index].ToString() + " ";
            }
            return returnValue;
        }
	}

	#region Schema List
	/// <summary>
	/// A collection containing LogicPrimitive.
	/// </summary>
	[Serializable()]
	public class LogicPrimitiveList : CollectionBase
	{
		/// <summary>
		/// Default contructor.
		/// </summary>
		public LogicPrimitiveList()
		{}


		/// <summary>
		/// Initializes a new list with the collection specified.
		/// </summary>
		public LogicPrimitiveList( LogicPrimitiveList val )
		{
			this.AddRange( val );
		}

		/// <summary>
		/// Initializes a new list with the collection specified.
		/// </summary>
		public LogicPrimitiveList( LogicPrimitive[] val )
		{
			this.AddRange( val );
		}

		///<summary>
		/// Gets the LogicPrimitive at the specified index.
		/// </summary>
		public LogicPrimitive this[int index]
		{
			get { return( (LogicPrimitive)List[index] );}
			set { List[index] = value; }
		}

		/// <summary>
		/// Adds a LogicPrimitive to the end of the list.
		/// </summary>
		/// <param name="val">The LogicPrimitive to be added to the list.</param>
		/// <returns>The zero based index of the new item in the list.</returns>
		public int Add( LogicPrimitive val )
		{
			return List.Add( val );
		}

		/// <summary>
		/// Add an array of LogicPrimitives to the end of the list.
		/// </summary>
		/// <param name="val">Array containing the LogicPrimitive to be added.</param>
		public void AddRange( LogicPrimitive[] val )
		{
			for ( int i = 0; i < val.Length; i++ )
				Add( val[i] );
		}

		/// <summary>
		/// Add an array of LogicPrimitives to the end of the list.
		/// </summary>
		/// <param name="val">List containing the LogicPrimitives to be added.</param>
		public void AddRange( LogicPrimitiveList val )
		{
			for ( int i = 0; i < val.Count; i++ )
				Add( val[i] );
		}


		/// <summary>
		/// Query to check whether the current LogcPrimitiveList contains the supplied LogicPrimitive instance.
		/// </summary>
		/// <param name="val">LogicPrimitive instance to be checked for.</param>
		/// <returns>True if instance found in the list.</returns>
		public bool Contains( LogicPrimitive val )
		{
			return List.Contains( val );
		}

		/// <summary>
		/// Copies the elements of the LogicPrimitiveList to an Array, starting at a particular Array index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from LogicPrimitiveList.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public void CopyTo( LogicPrimitive[] array, int index )
		{
			List.CopyTo( array, index );
		}

		/// <summary>
		/// Searches for the specified LogicPrimitive and returns the zero-based index of the first occurrence within the entire LogicPrimitiveList.
		/// </summary>
		/// <param name="val">LogicPrimitive to locate in the LogicPrimitiveList.</param>
		/// <returns>The zero-based index of the first occurrence of value within the entire LogicPrimitiveList, if found; otherwise, -1.</returns>
		public int IndexOf( LogicPrimitive val )
		{
			return List.IndexOf( val );
		}

		/// <summary>
		/// Inserts a LogicPrimitive into the LogicPrimitiveList at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="val">The LogicPrimitive to insert.</param>
		public void Insert( int index, LogicPrimitive val )
		{
			List.Insert( index, val );
		}


		/// <summary>
		/// Returns an enumerator that can iterate through the LogicPrimitiveList.
		/// </summary>
		/// <returns>A LogicEnumerator for the entire LogicPrimitiveList.</returns>
		public new LogicEnumerator GetEnumerator()
		{
			return new LogicEnumerator( this );
		}

		/// <summary>
		/// Removes the first occurrence of a specific LogicPrimitive from the LogicPrimitiveList.
		/// </summary>
		/// <param name="val">The LogicPrimitive to remove from the LogicPrimitiveList.</param>
		public void Remove( LogicPrimitive val )
		{
			// Remove from Arraylist:
			if ( List.Contains( val ) )
			{
				List.Remove( val );
			}
		}


	}//LogicPrimitiveList
	#endregion

	#region Schema Enumerator
	/// <summary>
	/// The Enumerator Class for LogicPrimitiveList.
	/// </summary>
	public class LogicEnumerator : IEnumerator
	{
		private IEnumerator baseEnumerator;
		private IEnumerable collection;

		/// <summary>
		/// Constructor.
		/// </summary>
		public LogicEnumerator( LogicPrimitiveList mappings )
		{
			// This goes through IEnumerable so that it calls the base enumerator rather than the
			// hiding typed GetEnumerator, which would recurse forever.
			this.collection = mappings;
			this.baseEnumerator = collection.GetEnumerator();
		}


		/// <summary>
		/// Gets the LogicPrimitive at the current enumerator position.
		/// </summary>
		public LogicPrimitive Current
		{
			get
			{
				return ( (LogicPrimitive)( baseEnumerator.Current ) );
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return( baseEnumerator.Current );
			}
		}


		/// <summary>
		/// Advances the enumerator to the next element of the LogicPrimitiveList.
		/// </summary>
		/// <returns>
		/// true if the enumerator was successfully advanced to the next element;
		/// false if the enumerator has passed the end of the collection.
		/// </returns>
		public bool MoveNext()
		{
			return baseEnumerator.MoveNext();
		}
		/// <summary>
		///  Sets the enumerator to its initial position, which is before the first element in the collection.
		/// </summary>
		public void Reset()
		{
			baseEnumerator.Reset();
		}
	}//LogicEnumerator
	#endregion
}//Namespace
