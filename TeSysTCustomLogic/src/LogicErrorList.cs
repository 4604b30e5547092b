/*
 * A CollectionBase of LogicError that LogicCompiler fills in statement order and exposes as
 * Errors. LogicEditorTabPage treats a Count above zero as a failed compile. The copy constructors
 * add each element of the source, so the new list holds the same LogicError objects.
 */
using System;
using System.Collections;

namespace TeSysTCustomLogic.LogicFunctions 
{
	/// <summary>
	/// Summary description for BaseCollection.
	/// </summary>
	[Serializable()]
	public class LogicErrorList:CollectionBase
	{
		
		public LogicErrorList()
		{}
		public LogicErrorList(LogicErrorList val)
		{this.AddRange(val);}
		public LogicErrorList(LogicError[] val)
		{this.AddRange(val);}

		public LogicError this[int index] 
		{get{return (LogicError)List[index];}set{List[index] = value;}}
		public int Add(LogicError val){return List.Add(val);}
		public void AddRange(LogicError [] val) 
		{
			for(int i = 0; i < val.Length; i++) 
			{
				this.Add(val[i]);
			}
		}
		public void AddRange(LogicErrorList val) 
		{
			for(int i = 0; i < val.Count; i++) 
			{
				this.Add(val[i]);
			}
		}
		public bool Contains(LogicError val){return List.Contains(val);}
		public void CopyTo(LogicError[] array, int index) {List.CopyTo(array, index);}
		public int IndexOf(LogicError val){return List.IndexOf(val);}
		public void Insert(int index, LogicError val){List.Insert(index, val);}
		public LogicErrorEnumerator GetEnumerator(){return new LogicErrorEnumerator(this);}
		/// <summary>
		/// CollectionBase's IList.Remove throws ArgumentException for an item not in the list, so
		/// the Contains check turns that case into a no-op.
		/// </summary>
		public void Remove(LogicError val)
		{
			if(List.Contains(val))
				List.Remove(val);
		}
	}
}
