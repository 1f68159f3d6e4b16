/*
 * Checks that the back button draws only the skin's back-button element. Its view info strips the
 * caption, the image and the focus frame. Its painter maps both button kinds tried to the
 * back-button skin element. A rendered bitmap is one flat colour inside a one-pixel margin.
 */
using System.Drawing;
using DevExpress.DataAccess.UI.Wizard;
using DevExpress.Skins;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using Xunit;

public class BackButtonTests {
    /// <summary>
    /// Exposes the protected UpdateButton and GetButtonPainter so the test can call them directly.
    /// </summary>
    class ViewInfoProbe : BackButtonViewInfo {
        public ViewInfoProbe(BackButton owner) : base(owner) { }
        public EditorButtonObjectInfoArgs Update(EditorButtonObjectInfoArgs args) { UpdateButton(args); return args; }
        public EditorButtonPainter Painter => GetButtonPainter();
    }

    /// <summary>
    /// Exposes the protected GetSkinElement to show which skin element a button kind maps to.
    /// </summary>
    class PainterProbe : SkinBackButtonPainter {
        public PainterProbe() : base(null) { }
        public SkinElement Element(ButtonPredefines kind) => GetSkinElement(null, kind);
    }

    [Fact]
    public void PaintsOnlyTheSkinBackElement() {
        using(var button = new BackButton { Text = "Back", Image = new Bitmap(8, 8), Size = new Size(60, 24) })
        using(var bitmap = new Bitmap(60, 24)) {
            // The args start with DrawFocusRectangle set to true, so the later False assertion
            // shows that UpdateButton clears it.
            var args = new ViewInfoProbe(button).Update(new EditorButtonObjectInfoArgs(new EditorButton(), null, Rectangle.Empty) { DrawFocusRectangle = true });
            Assert.Equal(string.Empty, args.Button.Caption);
            Assert.Null(args.Button.Image);
            Assert.False(args.DrawFocusRectangle);
            Assert.IsType<SkinBackButtonPainter>(new ViewInfoProbe(button).Painter);
            Assert.Equal(CommonSkins.SkinBackButton, new PainterProbe().Element(ButtonPredefines.Ellipsis).Name);
            Assert.Equal(CommonSkins.SkinBackButton, new PainterProbe().Element(ButtonPredefines.Glyph).Name);

            button.DrawToBitmap(bitmap, new Rectangle(0, 0, 60, 24));
            var inside = bitmap.GetPixel(30, 12);
            // The loops skip the outer one-pixel ring, so x runs 1 to 58 and y 1 to 22 of the 60
            // by 24 bitmap. A drawn caption or the 8 by 8 image would make some of these pixels
            // differ from the centre pixel at (30, 12).
            for(int x = 1; x < 59; x++)
                for(int y = 1; y < 23; y++)
                    Assert.Equal(inside, bitmap.GetPixel(x, y));
            Assert.NotEqual(inside, bitmap.GetPixel(0, 0));
        }
    }
}
