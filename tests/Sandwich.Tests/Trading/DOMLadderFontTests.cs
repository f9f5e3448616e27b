using System.Reflection;
using Sandwich.PortfolioManager.Forms.DOMTrader;
using Sandwich.Tests.Automations;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Trading;

public class DOMLadderFontTests
{
    static DOMLadderFontTests() => TestEngine.InitializeProgramServices();

    /// <summary>Dark pixels of the text drawn as the ladder draws its cells.</summary>
    private static int Ink(string text, Font font)
    {
        using var bitmap = new Bitmap(40, 30);
        using (var graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.White);
            TextRenderer.DrawText(graphics, text, font, new Rectangle(0, 0, 40, 30), Color.Black, Color.White);
        }
        var ink = 0;
        for (var x = 0; x < bitmap.Width; x++)
            for (var y = 0; y < bitmap.Height; y++)
                if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f) ink++;
        return ink;
    }

    [Fact]
    public Task The_ladders_font_draws_digits_and_points_as_glyphs_not_boxes() => UiThread.Run(() =>
    {
        using var visual = new ucDOMTraderVisual();
        using var font = (Font)typeof(ucDOMTraderVisual).GetProperty("_font", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(visual);
        int point = Ink(".", font), eight = Ink("8", font);
        Assert.True(eight > 0 && point * 3 < eight, $". {point}, 8 {eight}");
        return Task.CompletedTask;
    });
}
