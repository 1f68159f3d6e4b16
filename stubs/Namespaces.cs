// Namespaces of the control toolkit, the data layer and the designer that the files import but
// take nothing from here.
namespace DevExpress.Data.Design { }
namespace DevExpress.DataAccess.DesignTime { }
namespace DevExpress.DataAccess.Utils { }
namespace DevExpress.Utils.Extensions { }
namespace DevExpress.Utils.Localization { }
namespace DevExpress.XtraEditors.DXErrorProvider { }
namespace DevExpress.XtraEditors.Registrator { }
namespace DevExpress.XtraEditors.Repository { }
namespace DevExpress.DataAccess.Native.Data { }
namespace DevExpress.DataAccess.Native.DB { }
namespace DevExpress.DataAccess.Native.Objects { }
namespace DevExpress.DataAccess.Native.Sql { }
namespace DevExpress.DataAccess.Native.SqlParser { }
namespace DevExpress.DataAccess.Sql.DataApi { }
