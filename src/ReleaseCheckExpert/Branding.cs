using System.Drawing;

namespace ReleaseCheckExpert;

internal static class Branding {
    /// <summary>The window's icon: the picture of the add-in's button, a blue square with three white bars.</summary>
    public static Icon MakeWindowIcon() {
        using var b = new Bitmap(32, 32);
        using (Graphics g = Graphics.FromImage(b))
        using (Brush fill = new SolidBrush(Color.FromArgb(30, 90, 200))) {
            g.FillRectangle(fill, 0, 0, 32, 32);
            foreach (var (x, y, h) in new[] { (8, 15, 8), (13, 11, 12), (18, 7, 16) }) g.FillRectangle(Brushes.White, x, y, 3, h);
        }
        return Icon.FromHandle(b.GetHicon());
    }
}
