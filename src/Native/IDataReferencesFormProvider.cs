/*
 * Pairs a factory with the form it creates: CreateForm builds an IDataReferencesForm from an
 * action type, a DataReferences value and a look-and-feel.
 */
using System;
using DevExpress.DataAccess.Native;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.DataAccess.Native.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.LookAndFeel;
using DevExpress.DataAccess.Native.DB;

namespace DevExpress.DataAccess.UI.Native {
    public interface IDataReferencesFormProvider {
        IDataReferencesForm CreateForm(Type actionType, DataReferences references, UserLookAndFeel lookAndFeel);
    }

    /// <summary>
    /// The form is IDisposable, so whoever calls CreateForm owns the result and must dispose it.
    /// GetReferences reads the edited references back, and OnItemsChanged passes in the current
    /// condition controls.
    /// </summary>
    public interface IDataReferencesForm : IDisposable {
        DataReferences GetReferences();
        void OnItemsChanged(List<ConditionControl> items);
    }
}
