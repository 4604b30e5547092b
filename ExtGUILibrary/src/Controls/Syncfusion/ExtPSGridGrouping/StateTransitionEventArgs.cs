using System.ComponentModel;
using ParametersManager.Valorizations.Attributes;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// A cell state (edited, selected, read-only) about to change or changed: the state, its new
    /// value, the cell's whole state and the edited attribute. A handler of the change to come may
    /// cancel it.
    /// </summary>
    public class StateTransitionEventArgs : CancelEventArgs
    {
        public StateTransitionEventArgs(CellStates cellState, bool stateValue, CellStates cellCurrentState, IExtendedAttribute attribute)
        {
            CellState = cellState;
            StateValue = stateValue;
            CellCurrentState = cellCurrentState;
            Attribute = attribute;
        }

        public CellStates CellState { get; private set; }

        public bool StateValue { get; private set; }

        public CellStates CellCurrentState { get; private set; }

        public IExtendedAttribute Attribute { get; private set; }
    }
}
