/*
 * Maps each string identifier to a fixed English text in a static table built once. The lookup
 * never returns null, because an identifier with no entry gives the enum member's name, or its
 * number if the member has no name. Several texts hold a {0} placeholder that callers fill through
 * string.Format.
 */
using System.Collections.Generic;

namespace DevExpress.DataAccess.UI.Localization {
    /// <summary>
    /// English text for the identifiers the editors and wizard pages show; any other identifier
    /// gives its own name.
    /// </summary>
    public static class DataAccessUILocalizer {
        /// <summary>
        /// Texts with {0}, such as WizardCannotConnectMessage, expect one format argument; texts
        /// without it, such as LoadingDatasourceOutOfMemoryError, silently drop any argument passed
        /// to string.Format. A duplicate key here makes the initializer throw the first time the
        /// class is used.
        /// </summary>
        static readonly Dictionary<DataAccessUIStringId, string> strings = new Dictionary<DataAccessUIStringId, string> {
            { DataAccessUIStringId.MessageBoxWarningTitle, "Warning" },
            { DataAccessUIStringId.MessageBoxErrorTitle, "Error" },
            { DataAccessUIStringId.WizardCannotConnectMessage, "Cannot connect to the database. {0}" },
            { DataAccessUIStringId.WizardCannotRetrieveDatabasesMessage, "Cannot retrieve the list of databases. {0}" },
            { DataAccessUIStringId.DefaultNameConnection, "Connection" },
            { DataAccessUIStringId.LoadingDataSqlError, "The database returned an error while loading data: {0}" },
            { DataAccessUIStringId.LoadingDataCustomError, "An error occurred while loading data: {0}" },
            { DataAccessUIStringId.LoadingDataSourceOpeningConnectionError, "Cannot open the connection: {0}" },
            { DataAccessUIStringId.LoadingDatasourceOutOfMemoryError, "There is not enough memory to load the data." },
            { DataAccessUIStringId.LoadingDataSourceAborted, "Loading was aborted." },
            { DataAccessUIStringId.MessageMissingConnection, "The data source has no connection." },
            { DataAccessUIStringId.QueryEditorTitle, "Query Editor" },
            { DataAccessUIStringId.QueryEditorMessageInvalidQuery, "The query is not valid: {0}\r\nClick OK to create a new query, or Cancel to keep it." },
            { DataAccessUIStringId.QueryEditorWaitFormLoadingSchema, "Loading the database schema..." },
            { DataAccessUIStringId.QueryEditorWaitFormValidating, "Validating the query..." },
            { DataAccessUIStringId.WizardPageConfigureQuery, "Create a query or select a stored procedure." },
            { DataAccessUIStringId.WizardPageConfigureParameters, "Configure the query parameters." },
            { DataAccessUIStringId.WizardPageConnectionProperties, "Specify the connection properties." },
        };

        /// <summary>
        /// Example: GetString(QueryEditorTitle) gives "Query Editor", while an identifier with no
        /// entry shows its member name, so a missing text appears on screen as the identifier
        /// instead of failing.
        /// </summary>
        public static string GetString(DataAccessUIStringId id) {
            string text;
            return strings.TryGetValue(id, out text) ? text : id.ToString();
        }
    }
}
