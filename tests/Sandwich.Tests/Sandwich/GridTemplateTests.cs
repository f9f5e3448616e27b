using System.Reflection;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.PortfolioManager.Forms;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.Tests.Automations;
using Xunit;

namespace Sandwich.Tests.Sandwich;

public class GridTemplateTests
{
    public GridTemplateTests() => TestEngine.InitializeProgramServices();

    private static IswTable Table(object owner, string field) =>
        (IswTable)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

    [Fact]
    public void Every_template_names_only_columns_of_the_grid_it_is_for()
    {
        var dma = new ucPositionsOrders();
        var exposures = Table(new ucExposuresTable(), "swExposuresTable1").DataGrid;
        var grids = new[]
        {
            Table(new frmSWPositions(), "swPositionsMainPositionsTable").DataGrid,
            Table(new frmSWOrders(), "swOrdersMainOrdersTable").DataGrid,
            Table(new frmSWCompletedOrders(), "swCompletedOrdersMainCompletedOrdersTable").DataGrid,
            exposures,
            Table(dma, "swOrdersDMA").DataGrid, Table(dma, "swCompletedOrdersDMA").DataGrid,
            Table(dma, "swPositionsDMA").DataGrid, Table(dma, "swAlgosDMA").DataGrid,
        }.ToDictionary(x => x.Name);
        // The dashboard's exposure tables look their templates up by the control's own name.
        grids["ucEEByClassificationTable"] = grids["ucEEByExchangeTable"] = exposures;

        foreach (var grid in grids)
        {
            var templates = AdvancedGridViewTemplate.GetTemplate(grid.Key).ToList();
            Assert.NotEmpty(templates);
            foreach (var column in templates.SelectMany(x => x.DisplayColumns))
                Assert.Contains(grid.Value.DisplayColumns, x => x.ColumnHeader == column.ColumnHeader);
        }
    }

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
