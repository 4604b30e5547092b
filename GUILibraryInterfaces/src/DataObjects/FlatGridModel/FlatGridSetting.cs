/*
 * A serializable bundle of what a flat grid is given: general settings, per-column settings, the
 * data table, a row filter and context-menu items. Each starts null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;

namespace GUILibraryInterfaces.DataObjects.FlatGridModel
{
    [Serializable]
    public class FlatGridSetting
    {
        public GridGeneralSetting GeneralSetting { get; set; }

        public IList<ColumnSetting> ColumnsSettings { get; set; }

        public DataTable GridData { get; set; }

        public RowFilter Filter { get; set; }

        public IList<IMenuItem> ContextMenuSettings { get; set; }
    }
}
