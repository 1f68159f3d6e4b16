/*
 * Declares a parameterless callback that returns a string array.
 */
namespace DevExpress.DataAccess.UI.Native {
    public delegate string[] GetDatabaseListDelegate();
}
