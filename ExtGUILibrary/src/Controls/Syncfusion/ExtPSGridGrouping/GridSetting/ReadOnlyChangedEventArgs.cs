/*
 * Carries the read-only flag that ColumnSetting.IsReadOnly's setter raises, fixed when the event
 * args are created.
 */
using System;
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting
{
	public sealed class ReadOnlyChangedEventArgs : EventArgs
	{
		public ReadOnlyChangedEventArgs(bool bReadOnly)
		{
			this.IsReadOnly = bReadOnly;
		}
		public bool IsReadOnly
		{
			get;
			private set;
		}
	}
}
