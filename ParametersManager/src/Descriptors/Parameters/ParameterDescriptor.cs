using ParametersManager.Descriptors.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Descriptors.Parameters
{
	/// <summary>
	/// Class implementing the IParameterDescriptor interface.
	/// </summary>
	internal sealed class ParameterDescriptor : AttributeSetDescriptor, IParameterDescriptor
	{
		private readonly ParameterDescriptor template;

		public ParameterDescriptor(string myId, ParameterDescriptor myTemplate)
			: base(myId, myTemplate)
		{
			template = myTemplate;
		}

		public IParameterDescriptor GetTemplate()
		{
			return template;
		}

		/// <summary>
		/// Set from the isPersistent attribute of the parameter node.
		/// </summary>
		public bool IsPersistent { get; set; }

		/// <summary>
		/// The parameter that holds the static attributes of this descriptor.
		/// </summary>
		public IParameter OwnerOfStaticAttributes { get; set; }
	}
}
