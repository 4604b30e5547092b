/*
 * Declares a handler delegate that receives the logic error carried in LogicErrorEventArgs.
 */
using System.CodeDom;
using TeSysTCustomLogic.LogicFunctions;

namespace TeSysTCustomLogic
{
    public delegate void ErrorListViewDoubleClicked(LogicErrorEventArgs args);
}
