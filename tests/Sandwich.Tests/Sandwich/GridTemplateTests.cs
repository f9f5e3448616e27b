using System.Reflection;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.PortfolioManager.Forms;
using Sandwich.Tests.Automations;
using Xunit;

namespace Sandwich.Tests.Sandwich;

public class GridTemplateTests
{
    public GridTemplateTests() => TestEngine.InitializeProgramServices();

    private static IswTable Table(object owner, string field) =>
        (IswTable)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

    [Fact]
    public async Task Default_template_brings_back_the_positions_table_layout()
    {
        var grid = Table(new frmSWPositions(), "swPositionsMainPositionsTable").DataGrid;
        var exchange = grid.DisplayColumns.Single(x => x.ColumnHeader == "Exchange");
        var site = grid.DisplayColumns.Single(x => x.ColumnHeader == "Site");
        exchange.IsVisible = false;
        site.IsVisible = true;

        await grid.UpdateDisplayColumnsFrom(AdvancedGridViewTemplate.GetTemplate(grid.Name).Single(x => x.TemplateName == "Default").DisplayColumns);

        Assert.True(exchange.IsVisible);
        Assert.False(site.IsVisible);
    }
}
