/*
 * Typed enumerator for LogicErrorList that forwards to the list's own enumerator and casts Current
 * to LogicError, so a foreach over Errors yields LogicError items. If the list changes during
 * enumeration, MoveNext throws InvalidOperationException.
 */
using System.Collections;

namespace TeSysTCustomLogic.LogicFunctions 
{
	/// <summary>
	/// Summary description for BaseEnumerator.
	/// </summary>
	public class LogicErrorEnumerator : IEnumerator 
	{
		private IEnumerator baseEnumerator;
		private IEnumerable collection;
		public LogicErrorEnumerator(LogicErrorList mappings) 
		{
			this.collection       = mappings;
			this.baseEnumerator = collection.GetEnumerator();
		}
		public LogicError Current {get{return (LogicError)(baseEnumerator.Current);}}
		object IEnumerator.Current {get{return baseEnumerator.Current;}}
		public bool MoveNext() {return baseEnumerator.MoveNext();}
		public void Reset() {baseEnumerator.Reset();}
	}
}
