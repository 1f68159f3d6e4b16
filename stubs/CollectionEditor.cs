// Stand-in for the toolkit's collection editor: a modal form that lists a copy of the items with
// Add, Remove and, where the content control offers it, Edit; a property grid edits the chosen
// item; OK applies the copy.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DevExpress.Utils.UI {
    public static class CultureHelper {
        public static bool IsEnglishCulture(CultureInfo culture) {
            return culture.TwoLetterISOLanguageName == "en";
        }
    }

    public class CollectionEditor : UITypeEditor {
        readonly Type itemType;
        IServiceProvider provider;

        public CollectionEditor(Type type) {
            itemType = type.GetProperty("Item", new[] { typeof(int) })?.PropertyType ?? typeof(object);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            this.provider = provider;
            IList items = GetEditValue(value);
            using(var form = CreateCollectionForm(provider)) {
                form.Items = items;
                var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                DialogResult result = editorService != null ? editorService.ShowDialog(form) : form.ShowDialog();
                return result == DialogResult.OK ? ApplyNewEditValue(value, items) : value;
            }
        }

        protected virtual IList GetEditValue(object value) {
            return value as IList;
        }

        protected virtual object ApplyNewEditValue(object oldValue, object formEditValue) {
            return oldValue;
        }

        protected virtual object CreateInstance(Type itemType) {
            return itemType.IsAbstract ? null : Activator.CreateInstance(itemType);
        }

        protected virtual void DisposeInstance(object instance) {
            (instance as IDisposable)?.Dispose();
        }

        protected virtual CollectionEditorFormBase CreateCollectionForm(IServiceProvider serviceProvider) {
            return new CollectionEditorFormBase(serviceProvider, this);
        }

        protected object GetService(Type serviceType) {
            return provider?.GetService(serviceType);
        }

        internal object AddItem() {
            return CreateInstance(itemType);
        }

        internal void RemoveItem(object item) {
            DisposeInstance(item);
        }
    }

    public class CollectionEditorFormBase : Form {
        readonly CollectionEditorContentControl content;

        public CollectionEditorFormBase(IServiceProvider provider, CollectionEditor collectionEditor) {
            Text = "Collection Editor";
            ClientSize = new Size(600, 420);
            content = CreateCollectionEditorContentControl(provider, collectionEditor);
            content.Dock = DockStyle.Fill;
            var ok = new Button { Name = "okButton", Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.AddRange(new Control[] { content, buttons });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public bool ShowDescription { get { return content.Grid.HelpVisible; } set { content.Grid.HelpVisible = value; } }
        internal IList Items { set { content.Items = value; } }

        protected virtual CollectionEditorContentControl CreateCollectionEditorContentControl(IServiceProvider provider, CollectionEditor collectionEditor) {
            return new CollectionEditorContentControl(provider, collectionEditor);
        }
    }

    public class CollectionEditorContentControl : UserControl {
        readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
        IList items;

        public CollectionEditorContentControl(IServiceProvider provider, CollectionEditor collectionEditor) {
            AddButton("addButton", "Add", () => {
                object item = collectionEditor.AddItem();
                if(item != null) {
                    items.Add(item);
                    Fill(item);
                }
            });
            AddButton("removeButton", "Remove", () => {
                object item = List.SelectedItem;
                if(item != null) {
                    collectionEditor.RemoveItem(item);
                    items.Remove(item);
                    Fill(null);
                }
            });
            List.SelectedIndexChanged += (sender, e) => Grid.SelectedObject = List.SelectedItem;
            Grid.PropertyValueChanged += (sender, e) => Fill(List.SelectedItem);
            Controls.AddRange(new Control[] { Grid, List, buttons });
        }

        internal ListBox List { get; } = new ListBox { Name = "itemList", Dock = DockStyle.Left, Width = 220, IntegralHeight = false };
        internal PropertyGrid Grid { get; } = new PropertyGrid { Name = "itemGrid", Dock = DockStyle.Fill };
        internal IList Items { get { return items; } set { items = value; Fill(null); } }

        internal void AddButton(string name, string text, Action click) {
            var button = new Button { Name = name, Text = text };
            button.Click += (sender, e) => click();
            buttons.Controls.Add(button);
        }

        internal void Fill(object selected) {
            List.Items.Clear();
            foreach(object item in items)
                List.Items.Add(item);
            List.SelectedItem = selected;
        }
    }

    public class CollectionEditorContentControlWithEdit : CollectionEditorContentControl {
        public CollectionEditorContentControlWithEdit(IServiceProvider provider, CollectionEditor collectionEditor) : base(provider, collectionEditor) {
            AddButton("editButton", "Edit...", () => {
                int index = List.SelectedIndex;
                object result = index < 0 ? null : ShowEditor(Items[index]);
                if(result != null) {
                    Items[index] = result;
                    Fill(result);
                }
            });
        }

        protected virtual object ShowEditor(object value) {
            return value;
        }
    }
}
