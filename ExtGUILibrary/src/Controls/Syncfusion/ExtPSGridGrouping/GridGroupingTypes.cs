/*
 * Shared types for the grouping grid: combinable cell states, sort direction, grid mode, search
 * direction, and a delegate pair in which one delegate returns another that runs an internal
 * service by id.
 */
using System;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// Each state is a distinct power of two so states can be combined, e.g. CSValid | CSSelected
    /// gives 5.
    /// </summary>
    [Flags]
    public enum CellStates
    {
        None = 0,
        CSValid = 1,
        CSReadOnly = 2,
        CSSelected = 4,
        CSEdited = 8,
    }

    public delegate ServicesManagerExecuteInternalService GetServicesManagerExecuteInternalService();

    public delegate object[] ServicesManagerExecuteInternalService(string serviceId, params object[] arguments);

    public enum eColumnSortDirection
    {
        None,
        Ascending,
        Descending,
    }

    public enum eGridMode
    {
        Uninitialized = -1,
        Flat = 0,
        Hierarchized = 1,
    }

    public enum eSearchWay
    {
        Next,
        Previous,
    }
}
