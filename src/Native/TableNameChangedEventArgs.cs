/*
 * Event data carrying a single settable OldName string, filled by the constructor.
 */
using System;

namespace DevExpress.DataAccess.UI.Native {
    public class TableNameChangedEventArgs : EventArgs {
        public string OldName { get; set; }

        public TableNameChangedEventArgs(string oldName) {
            OldName = oldName;
        }
    }
}
