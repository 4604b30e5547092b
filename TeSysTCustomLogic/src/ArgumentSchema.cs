/*
 * Describes the operands an instruction may take: each ArgumentSchema pairs an ArgumentType with a
 * Minimum and a Maximum, and ArgumentSchemaList is a typed CollectionBase of these schemas that
 * can also be searched by type. Both bounds are ushort, so a range can only lie within 0 to 65535.
 */
using System;
using System.Collections;

namespace TeSysTCustomLogic.LogicFunctions 
{
	/// <summary>
	/// Summary description for ArgumentSchema.
	/// </summary>
	public class ArgumentSchema
	{
		private ArgumentType argumentType;
		private ushort minimum;
		private ushort maximum;
		public ArgumentSchema()
		{
		}
			
		//It takes the argument type
		public ArgumentType ArgumentType {get{return argumentType;} set{argumentType = value;}}
		//It takes the minimum values
		public ushort Minimum {get{return minimum;} set{minimum = value;}}
		//It takes the maximum values
		public ushort Maximum {get{return maximum;} set{maximum = value;}}
	}
	[Serializable]
	public class ArgumentSchemaList:CollectionBase
	{
		public ArgumentSchemaList()
		{}
		public ArgumentSchemaList(ArgumentSchemaList val)
		{this.AddRange(val);}
		public ArgumentSchemaList(ArgumentSchema[] val)
		{this.AddRange(val);}
		public ArgumentSchema this[int index] 
		{get{return (ArgumentSchema)List[index];}set{List[index] = value;}}
		/// <summary>
		/// Linear search that returns the first schema whose ArgumentType equals argType, or null
		/// when none does. A later entry with the same type is never returned here, and since there
		/// is no setter, replacing an entry goes through the int indexer.
		/// </summary>
		public ArgumentSchema this[ArgumentType argType]
		{
			get
			{
				foreach(ArgumentSchema argSchema in List)
				{
					if(argSchema.ArgumentType==argType)
					{
						return argSchema;
					}
				}
				return null;
			}
		}
		public int Add(ArgumentSchema val){return List.Add(val);}
		public void AddRange(ArgumentSchema [] val) 
		{
			for(int i = 0; i < val.Length; i++) 
			{
				this.Add(val[i]);
			}
		}
		public void AddRange(ArgumentSchemaList val) 
		{
			for(int i = 0; i < val.Count; i++) 
			{
				this.Add(val[i]);
			}
		}
		public bool Contains(ArgumentSchema val){return List.Contains(val);}
		public void CopyTo(ArgumentSchema[] array, int index) {List.CopyTo(array, index);}
		public int IndexOf(ArgumentSchema val){return List.IndexOf(val);}
		public void Insert(int index, ArgumentSchema val){List.Insert(index, val);}
		public ArgumentSchemaEnumerator GetEnumerator(){return new ArgumentSchemaEnumerator(this);}
		/// <summary>
		/// CollectionBase's IList.Remove throws ArgumentException for an item not in the list, so
		/// the Contains check turns that case into a no-op.
		/// </summary>
		public void Remove(ArgumentSchema val)
		{
			if(List.Contains(val))
				List.Remove(val);
		}
	}
}
