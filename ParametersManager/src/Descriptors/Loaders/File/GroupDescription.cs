using System.Collections.Generic;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Descriptors.Loaders.File
{
	/// <summary>
	/// A description referencing a group
	/// </summary>
	internal sealed class GroupDescription : ReferenceDescription
	{
		/// <summary>
		/// full path to group
		/// </summary>
		private string fullPath;

		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="groupPath">full path</param>
		public GroupDescription(string groupPath)
		{
			lock (lockObject)
			{
				fullPath = groupPath;
			}
		}

		
		/// <summary>
		/// To instantiate new <see cref="FileContentElement"/>s with the described group
		/// </summary>
		/// <param name="model">current model</param>
		/// <returns>All the <see cref="FileContentElement"/> concerned</returns>
		public override IEnumerable<FileContentElement> CreateNew(IModel model)
		{
			lock (lockObject)
			{
				var element = model.GetChild(fullPath);
				var result = new List<FileContentElement>();
				
				IGroup group = (IGroup)element;
				Debug.Assert(group != null);
			
				// Get all parameters of group
				IAttribute attribute = null;
				FileContentElement content = null;
				foreach (IParameter child in group.GetParameters())
				{
					attribute = child.GetAttribute("Value");
					content = new FileContentElement(attribute, group, null);
					result.Add(content);
				}
			
				return result;
			}
		}
	}
}
