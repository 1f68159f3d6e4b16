/*
 * Adds nothing to XtraUserControl: it has no members, layout or behaviour of its own.
 */
using DevExpress.XtraEditors;

namespace DevExpress.DataAccess.UI.Native {
    public class ConditionControl : XtraUserControl {
    }
}
