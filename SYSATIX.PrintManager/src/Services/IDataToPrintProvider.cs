using System.Collections.Generic;

namespace SYSATIX.PrintManager.Services
{
  #region interface

  /// <summary>
  /// Provider of printable data.
  /// </summary>
  public interface IDataToPrintProvider
  {
    /// <summary>
    /// Provide data corresponding to some data identifiers.
    /// </summary>
    /// <param name="dataIds">Subset of the printable data to retrieve.</param>
    /// <returns>printable data.</returns>
    string GetDataToPrint(IDictionary<string, PrintableData> dataIds);

	/// <summary>
	/// Provide printable data title corresponding to some title identifier.
	/// </summary>
	/// <param name="titleId">Identifier of the printable data to retrieve.</param>
	/// <returns>printable data title.</returns>
	string GetDataToPrintTitle(string titleId);
  }
  #endregion
}
