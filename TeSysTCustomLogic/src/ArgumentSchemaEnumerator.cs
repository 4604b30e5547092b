/*
 * Typed enumerator for ArgumentSchemaList. It forwards MoveNext, Reset and Current to the list's
 * own enumerator and casts Current to ArgumentSchema, so a foreach over the list yields schemas
 * without casts. Changing the list during enumeration makes MoveNext throw
 * InvalidOperationException.
 */
using System.Collections;

namespace TeSysTCustomLogic.LogicFunctions 
{
	/// <summary>
	/// Summary description for ArgumentSchemaEnumerator.
	/// </summary>
	public class ArgumentSchemaEnumerator : IEnumerator 
	{
		private IEnumerator baseEnumerator;
		private IEnumerable collection;
		public ArgumentSchemaEnumerator(ArgumentSchemaList mappings) 
		{
			this.collection       = mappings;
			this.baseEnumerator = collection.GetEnumerator();
		}
		public ArgumentSchema Current {get{return (ArgumentSchema)(baseEnumerator.Current);}}
		object IEnumerator.Current {get{return baseEnumerator.Current;}}
		public bool MoveNext() {return baseEnumerator.MoveNext();}
		public void Reset() {baseEnumerator.Reset();}
	}
}
