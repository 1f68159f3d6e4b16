/*
 * Lets the property grid show a SqlQueryCollection as expandable entries, one per query, each
 * opened with QueryEditor. Each entry reads and writes the collection by index. Its nested
 * converter swaps the query's Name property for a descriptor that, after setting the name, renames
 * matching master-detail relations and the result schema part on the owning data source. The
 * collapsed row shows "(Collection)".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using DevExpress.DataAccess.Sql;

namespace DevExpress.DataAccess.UI.Native.Data {
    public class SqlQueryCollectionTypeConverter : TypeConverter {
        #region property
        /// <summary>
        /// Builds one descriptor per current item, named by its index, so three queries give "[0]",
        /// "[1]" and "[2]"; the value must be a SqlQueryCollection.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
            SqlQueryCollection collection = (SqlQueryCollection)value;
            PropertyDescriptor[] properties = new PropertyDescriptor[collection.Count];
            for(int i = 0; i < properties.Length; i++) {
                properties[i] = new QueryPropertyDescriptor(i);
            }
            return new PropertyDescriptorCollection(properties);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
            return true;
        }

        class QueryPropertyDescriptor : SimplePropertyDescriptor {
            int index;
            /// <summary>
            /// Each entry expands through QueryExpandableObjectConverter and uses QueryEditor as
            /// its editor.
            /// </summary>
            public QueryPropertyDescriptor(int index)
                : base(typeof(SqlQueryCollection), string.Format("[{0}]", index), typeof(SqlQuery),
                       new Attribute[] { new TypeConverterAttribute(typeof(QueryExpandableObjectConverter)), new EditorAttribute(typeof(QueryEditor), typeof(UITypeEditor)) }) {
                this.index = index;
            }

            public override object GetValue(object component) {
                var queryList = (SqlQueryCollection)component;
                return queryList[index];
            }

            /// <summary>
            /// Replaces the query at the stored index, which is where an edited query returned by
            /// QueryEditor is written back.
            /// </summary>
            public override void SetValue(object component, object value) {
                var queryList = (SqlQueryCollection)component;
                queryList[index] = (SqlQuery)value;
            }

            class QueryExpandableObjectConverter : ExpandableObjectConverter {
                public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
                    PropertyDescriptorCollection collection = base.GetProperties(context, value, attributes);
                    List<PropertyDescriptor> descriptors = new List<PropertyDescriptor>(collection.Count);
                    foreach(PropertyDescriptor descriptor in collection) {
                        // Only the Name descriptor is wrapped; all others pass through unchanged.
                        descriptors.Add(descriptor.Name != "Name" ? descriptor : new QueryNamePropertyDescriptor(descriptor));
                    }
                    // The true flag makes the returned collection read-only.
                    return new PropertyDescriptorCollection(descriptors.ToArray(), true);
                }

                class QueryNamePropertyDescriptor : SimplePropertyDescriptor {
                    readonly PropertyDescriptor parent;

                    public QueryNamePropertyDescriptor(PropertyDescriptor parent)
                        : base(parent.ComponentType, parent.Name, parent.PropertyType, (Attribute[])new System.Collections.ArrayList(parent.Attributes).ToArray(typeof(Attribute))) {
                        this.parent = parent;
                    }

                    public override object GetValue(object component) {
                        return parent.GetValue(component);
                    }

                    /// <summary>
                    /// The old name is read before the parent setter runs, so relations can still
                    /// be matched on it.
                    /// </summary>
                    public override void SetValue(object component, object value) {
                        SqlQuery query = (SqlQuery)component;
                        string newName = (string)value;
                        string oldName = query.Name;
                        parent.SetValue(component, value);
                        // The query's owner must be a SqlQueryCollection that has a data source.
                        OnChanged(((SqlQueryCollection)query.Owner).DataSource, oldName, newName);
                    }

                    /// <summary>
                    /// Checks both sides of every relation. For example, renaming "Orders" to
                    /// "Sales" updates the master side of a relation from "Orders" to "Details";
                    /// the schema part is renamed afterwards.
                    /// </summary>
                    private void OnChanged(SqlDataSource dataSource, string oldName, string newName) {
                        foreach(MasterDetailInfo info in dataSource.Relations) {
                            if(info.MasterQueryName == oldName)
                                info.MasterQueryName = newName;
                            if(info.DetailQueryName == oldName)
                                info.DetailQueryName = newName;
                        }
                        dataSource.RenameResultSchemaPart(oldName, newName);
                    }
                }
            }
        }

        #endregion
        #region PropertyBrowser
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if(destinationType == typeof(string)) {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            // "(Collection)" is the text shown in the collapsed grid row.
            if(destinationType == typeof(string)) {
                return "(Collection)";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion
    }
}
