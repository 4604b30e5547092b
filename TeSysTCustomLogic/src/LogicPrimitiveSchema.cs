using System;
using System.Collections;

namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Contains the schema information for a logic primitive
	/// </summary>
	public class LogicPrimitiveSchema
	{
		#region Private Fields

		private string mnemonic = string.Empty;
		private ushort opCode = 0;
		private ushort numberOfArguments = 0;
		private ArgumentSchemaList arguments = null;

		#endregion
		/// <summary>
		/// Default constructor
		/// </summary>
		public LogicPrimitiveSchema()
		{
		}

		#region Instance properties
		/// <summary>
		/// Gets or sets the logic primitive mnemonic
		/// </summary>
		public string Mnemonic
		{
			get
			{
				return this.mnemonic;
			}
			set
			{
				this.mnemonic = value;
			}
		}
		/// <summary>
		/// Gets or sets the opcode of the logic primitive.
		/// </summary>
		public ushort OpCode
		{
			get
			{
				return this.opCode;
			}
			set
			{
				this.opCode = value;
			}
		}
		/// <summary>
		/// Gets or sets the Number Of Arguments.
		/// </summary>
		public ushort NumberOfArguments
		{
			get
			{
				return this.numberOfArguments;
			}
			set
			{
				this.numberOfArguments = value;
			}
		}
		/// <summary>
		/// Gets or sets the instruction arguments
		/// </summary>
		public ArgumentSchemaList Arguments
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
		#endregion
	}

	#region LogicPrimitiveSchemaList

	/// <summary>
	/// A collection containing LogicPrimitiveSchema.
	/// </summary>
	[Serializable()]
	public class LogicPrimitiveSchemaList : CollectionBase
	{
		/// <summary>
		/// Default contructor.
		/// </summary>
		public LogicPrimitiveSchemaList()
		{}


		/// <summary>
		/// Initializes a new list with the collection specified.
		/// </summary>
		public LogicPrimitiveSchemaList( LogicPrimitiveSchemaList val )
		{
			this.AddRange( val );
		}

		/// <summary>
		/// Initializes a new list with the collection specified.
		/// </summary>
		public LogicPrimitiveSchemaList( LogicPrimitiveSchema[] val )
		{
			this.AddRange( val );
		}

		/// <summary>
		/// Gets the LogicPrimitiveSchema at the specified index.
		/// </summary>
		public LogicPrimitiveSchema this[int index]
		{
			get { return( (LogicPrimitiveSchema)List[index] );}
			set { List[index] = value; }
		}

		/// <summary>
		/// Gets the LogicPrimitiveSchema identified by the given name.
		/// </summary>
		public LogicPrimitiveSchema this[string name]
		{
			get
			{
				foreach( LogicPrimitiveSchema statement in  List )
				{
					if ( statement.Mnemonic == name )
					{
						return statement;
					}
				}
				return null;
			}
		}
		/// <summary>
		/// Gets the Logic Primitive Schema identified by the given OpCode.
		/// </summary>
		/// <param name="pcode"></param>
		/// <returns></returns>
		public LogicPrimitiveSchema this[ushort pcode]
		{
			get
			{
				foreach( LogicPrimitiveSchema statement in  List )
				{
					if ( statement.OpCode == pcode )
					{
						return statement;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Adds a LogicPrimitiveSchema to the end of the list.
		/// </summary>
		/// <param name="val">The LogicPrimitiveSchema to be added to the list.</param>
		/// <returns>The zero based index of the new item in the list.</returns>
		public int Add( LogicPrimitiveSchema val )
		{
			return List.Add( val );
		}

		/// <summary>
		/// Add an array of LogicPrimitiveSchemas to the end of the list.
		/// </summary>
		/// <param name="val">Array containing the LogicPrimitiveSchema to be added.</param>
		public void AddRange( LogicPrimitiveSchema[] val )
		{
			for ( int i = 0; i < val.Length; i++ )
				Add( val[i] );
		}

		/// <summary>
		/// Add an array of LogicPrimitiveSchemas to the end of the list.
		/// </summary>
		/// <param name="val">List containing the LogicPrimitiveSchemas to be added.</param>
		public void AddRange( LogicPrimitiveSchemaList val )
		{
			for ( int i = 0; i < val.Count; i++ )
				Add( val[i] );
		}


		/// <summary>
		/// Query to check whether the current LogcPrimitiveSchemaList contains the supplied LogicPrimitiveSchema instance.
		/// </summary>
		/// <param name="val">LogicPrimitiveSchema instance to be checked for.</param>
		/// <returns>True if instance found in the list.</returns>
		public bool Contains( LogicPrimitiveSchema val )
		{
			return List.Contains( val );
		}

		/// <summary>
		/// Copies the elements of the LogicPrimitiveSchemaList to an Array, starting at a particular Array index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from LogicPrimitiveSchemaList.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public void CopyTo( LogicPrimitiveSchema[] array, int index )
		{
			List.CopyTo( array, index );
		}

		/// <summary>
		/// Searches for the specified LogicPrimitiveSchema and returns the zero-based index of the first occurrence within the entire LogicPrimitiveSchemaList.
		/// </summary>
		/// <param name="val">LogicPrimitiveSchema to locate in the LogicPrimitiveSchemaList.</param>
		/// <returns>The zero-based index of the first occurrence of value within the entire LogicPrimitiveSchemaList, if found; otherwise, -1.</returns>
		public int IndexOf( LogicPrimitiveSchema val )
		{
			return List.IndexOf( val );
		}

		/// <summary>
		/// Inserts a LogicPrimitiveSchema into the LogicPrimitiveSchemaList at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="val">The LogicPrimitiveSchema to insert.</param>
		public void Insert( int index, LogicPrimitiveSchema val )
		{
			List.Insert( index, val );
		}


		/// <summary>
		/// Returns an enumerator that can iterate through the LogicPrimitiveSchemaList.
		/// </summary>
		/// <returns>A LogicSchemaEnumerator for the entire LogicPrimitiveSchemaList.</returns>
		public new LogicSchemaEnumerator GetEnumerator()
		{
			return new LogicSchemaEnumerator( this );
		}

		/// <summary>
		/// Removes the first occurrence of a specific LogicPrimitiveSchema from the LogicPrimitiveSchemaList.
		/// </summary>
		/// <param name="val">The LogicPrimitiveSchema to remove from the LogicPrimitiveSchemaList.</param>
		public void Remove( LogicPrimitiveSchema val )
		{
			// Remove from Arraylist:
			if ( List.Contains( val ) )
			{
				List.Remove( val );
			}
		}


	}//LogicPrimitiveSchemaList
	#endregion

	#region Schema Enumerator
	/// <summary>
	/// The Enumerator Class for LogicPrimitiveSchemaList.
	/// </summary>
	public class LogicSchemaEnumerator : IEnumerator
	{
		private IEnumerator baseEnumerator;
		private IEnumerable collection;

		/// <summary>
		/// Constructor.
		/// </summary>
		public LogicSchemaEnumerator( LogicPrimitiveSchemaList mappings )
		{
			// The IEnumerable cast reaches CollectionBase's own enumerator. Calling the hiding
			// method here would construct enumerators without end.
			this.collection = mappings;
			this.baseEnumerator = collection.GetEnumerator();
		}


		/// <summary>
		/// Gets the LogicPrimitiveSchema at the current enumerator position.
		/// </summary>
		public LogicPrimitiveSchema Current
		{
			get
			{
				return( (LogicPrimitiveSchema)(baseEnumerator.Current) );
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
		/// Advances the enumerator to the next element of the LogicPrimitiveSchemaList.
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
	}//LogicSchemaEnumerator
	#endregion
}//Namespace
