/*
 * Declares the identifiers for the data access UI's text, grouped by where they are used: message
 * box titles, wizard pages and messages, query and join editors, loading errors, designer verbs
 * and master-detail editor messages. Only the names and their order are defined here.
 */
namespace DevExpress.DataAccess.UI.Localization {
    #region DataAccessUIStringId
    /// <summary>
    /// No member sets a value, so each gets its position from zero: MessageBoxWarningTitle is 0,
    /// MessageBoxErrorTitle is 1 and WizardCustomConnectionString is 3. Inserting, removing or
    /// reordering a member shifts every later number. Any code that stored or compared the numbers
    /// would then map to the wrong entry, so new members are safest appended after
    /// WizardDuplicatingColumnNameMessage.
    /// </summary>
    public enum DataAccessUIStringId {
        MessageBoxWarningTitle,
        MessageBoxErrorTitle,
        MessageBoxConfirmationTitle,

        WizardCustomConnectionString,
        WizardDataSourceNameExistsMessage,
        WizardDataConnectionNameExistsMessage,
        WizardCannotConnectMessage,
        WizardCannotRetrieveDatabasesMessage,
        WizardDataSourceCreatedMessage,
        WizardFinishPageText,
        WizardCannotCreateDataSourceMessage,

        QueryDesignControlRemoveTables,
        QueryDesignControlExpressionChanged,
        QueryDesignControlNoSelection,
        QueryDesignControlAliasAlreadyExists,
        QueryDesignControlTableNameAlreadyExists,
        QueryDesignControlTableNameEmpty,
        QueryDesignControlDataPreviewCaption,
        QueryDesignControlJoinCommandPattern,

        JoinEditorEmptyColumnText,
        JoinEditorEmptyTableText,
        JoinEditorEqualOperator,
        JoinEditorNotEqualOperator,
        JoinEditorGreaterOperator,
        JoinEditorGreaterOrEqualOperator,
        JoinEditorLessOperator,
        JoinEditorLessOrEqualOperator,
        JoinEditorFillAllFieldsException,
        
        /// <summary>
        /// Counting the groups above gives ErrorFormDatasourceInitializationText the value 28,
        /// since the first four groups hold 3, 8, 8 and 9 members.
        /// </summary>
        ErrorFormDatasourceInitializationText,

        ConnectionErrorFormDetailPattern,
        DefaultNameConnection,
        DefaultNameParameter,
        DataSourceName,

        LoadingDataSqlError,
        LoadingDataCustomError,
        LoadingDataSourceOpeningConnectionError,
        LoadingDatasourceOutOfMemoryError,
        LoadingDataSourceAborted,
        
        /// <summary>
        /// This member follows the loading errors rather than the other wizard messages near the
        /// top, so it takes value 38 and the earlier numbers stay the same.
        /// </summary>
        WizardDataSourceEmptyNameMessage,

        RebuildResultSchemaConfirmationText,

        ConnectionEditorTitle,

        EFConnectionEditorTitle,

        MessageMissingConnection,

        EFDataMemberEditorTitle,

        MessageLessThanTwoQueries,

        QueryEditorTitle,
        QueryEditorMessageInvalidQuery,
        QueryEditorWaitFormLoadingSchema,
        QueryEditorWaitFormValidating,

        ExpressionEditorPresetNewParameter,
        ExpressionEditorPresetEditExpression,
        ExpressionEditorParameterFormTitle,

        WizardEmptyConnectionNameMessage,
        WizardEmptyStoredProceduresListMessage,

        WizardPageChooseDSType,
        WizardPageChooseConnection,
        WizardPageEFConnectionProperties,
        WizardPageChooseEFConnectionString,
        WizardPageChooseEFContext,
        WizardPageChooseEFDataMember,
        WizardPageChooseEFStoredProcedure,
        WizardPageConfigureQuery,
        WizardPageConfigureParameters,
        WizardConfirmExecutionMessage,
        WizardTitle,
        WizardTitleDatasource,
        WizardPageConnectionProperties,
        WizardPageSaveConnection,

        EFDataSourceEditorTitle,
        EFDataSourceDesignerVerbEdit,

        SqlDataSourceDesignerVerbAddQuery,
        SqlDataSourceDesignerVerbEditConnection,
        SqlDataSourceDesignerVerbManageQueries,
        SqlDataSourceDesignerVerbManageRelations,
        SqlDataSourceDesignerVerbRebuildSchema,

        MasterDetailEditorAddRelationMessage,
        MasterDetailEditorAddConditionMessage,
        MasterDetailEditorRemoveRelationMessage,
        MasterDetailEditorRemoveConditionMessage,
        MasterDetailEditorInvalidQueryNameMessage,
        MasterDetailEditorInvalidColumnNameMessage,
        MasterDetailEditorInvalidColumnQueryNameMessage,
        MasterDetailEditorInvalidRelationNameMessage,
        /// <summary>
        /// The trailing comma is legal in C#, so another member can be added below without editing
        /// this line.
        /// </summary>
        WizardDuplicatingColumnNameMessage,
    }
    #endregion //DataAccessUIStringId
}
