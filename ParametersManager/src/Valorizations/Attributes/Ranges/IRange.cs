using System.Collections.Generic;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
	/// <summary>
	/// The range of an attribute: the allowed and the forbidden value ranges.
	/// </summary>
	public interface IRange : IValueRange
	{
		IList<IValueRange> AllowedValues { get; }

		IList<IValueRange> ForbiddenValues { get; }

		bool IsDefaultRange { get; }

		void AddAllowedValue(object allowedValue);

		void AddForbiddenValue(object forbiddenValue);

		void AddAllowedRange(IValueRange range);

		void AddForbiddenRange(IValueRange range);

		void Clear();
	}
}
