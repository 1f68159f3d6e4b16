// Stand-in for the control toolkit's layout control: a panel whose root group places each item's
// control inside the item's padding.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraLayout.Utils {
    public struct Padding {
        public Padding(int left, int right, int top, int bottom) {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }
        public int Left { get; }
        public int Right { get; }
        public int Top { get; }
        public int Bottom { get; }
    }
}

namespace DevExpress.XtraLayout {
    public class BaseLayoutItem : ISupportInitialize {
        public string Name { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public bool TextVisible { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LayoutControlItem : BaseLayoutItem {
        public Control Control { get; set; }
        public DevExpress.XtraLayout.Utils.Padding Padding { get; set; }
        public Size TextSize { get; set; }
        public int TextToControlDistance { get; set; }
    }

    public class LayoutControlGroup : BaseLayoutItem {
        public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public bool GroupBordersVisible { get; set; }
    }

    public class LayoutControl : Panel, ISupportInitialize {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public LayoutControlGroup Root { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
        protected override void OnLayout(LayoutEventArgs levent) {
            base.OnLayout(levent);
            if(Root == null)
                return;
            // Each item's control fills the client area less its padding, and Location and Size
            // are ignored, so several items overlap. The toolkit's layout control places each item
            // at its own position in the layout.
            foreach(LayoutControlItem item in Root.Items) {
                var p = item.Padding;
                item.Control.Bounds = new Rectangle(p.Left, p.Top, ClientSize.Width - p.Left - p.Right, ClientSize.Height - p.Top - p.Bottom);
            }
        }
    }
}
