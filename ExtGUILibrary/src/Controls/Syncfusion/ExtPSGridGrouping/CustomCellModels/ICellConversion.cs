/*
 * Contract for a grid cell that works on string values of an edition attribute: it lists the
 * possible values, reads edit and display forms, steps a value up or down, range-checks it and
 * writes it back, and also reads the display form of a display attribute.
 */
using System.Collections.Specialized;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    public interface ICellConversion
    {
        StringCollection GetPossibleValuesOfEditionAttribute();

        string GetEditModeValueOfEditionAttribute();

        string GetDisplayModeValueOfEditionAttribute();

        string GetDisplayModeValueOfDisplayAttribute();

        string GetEditModeIncrementedValueOfEditionAttribute(string oldValue);

        string GetEditModeDecrementedValueOfEditionAttribute(string oldValue);

        bool IsValueInRangeOfEditionAttribute(string value);

        bool WriteEditModeValueOfEditionAttribute(string newValue);
    }
}
