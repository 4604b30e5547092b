/*
 * Placeholder for a named attribute in a loaded pattern. BuildNew looks the name up in the
 * supplied name-to-attribute map and wraps the attribute it finds in an AttributeOperation leaf.
 */
using System;
using ParametersManager.Operations;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using System.Collections.Generic;
namespace DependenciesEngine.Loading
{
	internal class AttributePattern : IOperationDefinition
	{
		private readonly string argPatternName;

		public string AttributeName
		{
			get { return this.argPatternName; }
		}

		public AttributePattern(string attributeName)
		{
			this.argPatternName = attributeName;
		}

		#region IOperationDefinition membres

		public Runtime.IOperationNode BuildNew(Dictionary<string, IAttribute> attributesArgs)
		{
			// A name missing from the map throws ArgumentException instead of producing a leaf
			// without an attribute.
			if (!attributesArgs.ContainsKey(this.argPatternName))
			{
				throw new ArgumentException("Unable to get the '" + this.argPatternName + "' attributes.");
			}
			
			IAttribute attribute = attributesArgs[this.argPatternName];
			return new Runtime.AttributeOperation(attribute);
		}

		#endregion
	}
}
