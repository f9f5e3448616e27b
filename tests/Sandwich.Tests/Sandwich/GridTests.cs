using System.Reflection;
using System.Windows.Forms;
using Sandwich.CustomControls.AdvancedDataGridView;
using Xunit;

namespace Sandwich.Tests.Sandwich;

/// <summary>A row as the portfolio tables show them: a coin, its exchange and a quantity summed on group rows.</summary>
public class HoldingRow : IDisplayObject, IAggregator<HoldingRow>
{
    public string Coin { get; set; }
    public string Exchange { get; set; }
    public decimal Quantity { get; set; }
    public DateTime UpdateDateTime { get; } = DateTime.UtcNow;
    public Guid ID { get; } = Guid.NewGuid();
    public List<string> LastUpdatedProperties { get; } = new();

    public object AggregateValuesForSingleProperty(PropertyInfo property, List<HoldingRow> values) =>
        property.Name == nameof(Quantity) ? values.Sum(x => x.Quantity) : null;
}

/// <summary>An order row with an enum column, as the orders table shows its side.</summary>
public class SideRow : IDisplayObject, IAggregator<SideRow>
{
    public enum Sides { Buy, Sell }
    public Sides Side { get; set; }
    public DateTime UpdateDateTime { get; } = DateTime.UtcNow;
    public Guid ID { get; } = Guid.NewGuid();
    public List<string> LastUpdatedProperties { get; } = new();
    public object AggregateValuesForSingleProperty(PropertyInfo property, List<SideRow> values) => null;
}

public class SwDataGridViewTests : IDisposable
{
    private readonly Form _form = new Form();
    private readonly swDataGridView<HoldingRow> _grid;
    private readonly DisplayColumn _coin, _exchange, _quantity;

    public SwDataGridViewTests()
    {
        SandwichServices.Initialize();
        _grid = new swDataGridView<HoldingRow>(_form);
        _coin = Column(nameof(HoldingRow.Coin));
        _exchange = Column(nameof(HoldingRow.Exchange));
        _quantity = Column(nameof(HoldingRow.Quantity));
        _coin.AllowGroupBy = true;
        _grid.SetDisplayColumns(new List<DisplayColumn> { _coin, _exchange, _quantity });
        Load(
            new HoldingRow { Coin = "BTC", Exchange = "Binance", Quantity = 2m },
            new HoldingRow { Coin = "ETH", Exchange = "Binance", Quantity = 10m },
            new HoldingRow { Coin = "BTC", Exchange = "OKX", Quantity = 0.5m },
            new HoldingRow { Coin = "SOL", Exchange = "OKX", Quantity = 40m });
    }

    private static DisplayColumn Column(string property) => new DisplayColumn
    {
        ColumnHeader = property,
        DataBoundProperty = typeof(HoldingRow).GetProperty(property),
    };

    // The tables hand their rows to the grid through UpdateUnderlyingDataList, which only the program's own assembly sees.
    private void Load(params HoldingRow[] rows) =>
        ((Task)typeof(swDataGridView<HoldingRow>).GetMethod("UpdateUnderlyingDataList", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(_grid, new object[] { rows.ToList() })).GetAwaiter().GetResult();

    public void Dispose() => _form.Dispose();

    [Fact]
    public async Task Filter_EqualsOnText_KeepsMatchingRowsWhateverTheirCase()
    {
        _grid.Filters.Add(new FilterBy { FilterByColumn = _coin, FilterOperator = FilterOperator.Equals, Value = "btc" });
        await _grid.ProcessUpdate();

        Assert.Equal(new[] { 2m, 0.5m }, _grid.FilteredDataList.Select(x => x.Quantity).OrderByDescending(x => x));
        Assert.All(_grid.DisplayRows, row => Assert.Equal("BTC", row.Row.Coin));
    }

    [Fact]
    public async Task Sort_ByColumn_OrdersTheRows()
    {
        _quantity.SortOrder = SortOrder.Descending;
        _quantity.SortByIndex = 0;
        await _grid.ProcessUpdate();

        Assert.Equal(new[] { 40m, 10m, 2m, 0.5m }, _grid.DisplayRows.Select(x => x.Row.Quantity));
    }

    [Fact]
    public async Task Group_ByColumn_MakesOneGroupRowPerValueWithItsTotal()
    {
        _coin.GroupByIndex = 0;
        await _grid.ProcessUpdate();

        var groups = _grid.DisplayRows.Where(x => x.IsGroup).ToList();
        Assert.All(groups, x => Assert.Equal("Coin", x.GroupName));
        Assert.Equal(new[] { "BTC", "ETH", "SOL" }, groups.Select(x => x.GroupPathKey).OrderBy(x => x));
        var btc = groups.Single(x => x.GroupPathKey == "BTC");
        Assert.Equal(2.5m, btc.GetValue(_quantity.DataBoundProperty));
    }

    [Fact]
    public async Task Group_ByThreeColumns_KeepsEachRowUnderItsOwnParents()
    {
        // "OKX|1INCH|1": the last value "1" also starts "1INCH", so cutting every "|1" gave a parent "OKXINCH".
        Load(new HoldingRow { Coin = "1INCH", Exchange = "OKX", Quantity = 1m });
        _exchange.AllowGroupBy = _quantity.AllowGroupBy = true;
        _exchange.GroupByIndex = 0;
        _coin.GroupByIndex = 1;
        _quantity.GroupByIndex = 2;
        await _grid.ProcessUpdate();

        Assert.Equal(new[] { "OKX" }, _grid.DisplayRows.Where(x => x.IsGroup).Select(x => x.GroupPathKey));
    }

    [Fact]
    public async Task FilterPanel_EqualsOnEnum_KeepsTheRowsOfTheValueItsBoxShows()
    {
        var grid = new swDataGridView<SideRow>(_form);
        var side = new DisplayColumn { ColumnHeader = "Side", DataBoundProperty = typeof(SideRow).GetProperty(nameof(SideRow.Side)) };
        grid.SetDisplayColumns(new List<DisplayColumn> { side });
        await (Task)typeof(swDataGridView<SideRow>).GetMethod("UpdateUnderlyingDataList", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(grid, new object[] { new List<SideRow> { new() { Side = SideRow.Sides.Buy }, new() { Side = SideRow.Sides.Sell }, new() { Side = SideRow.Sides.Buy } } });
        var panel = new swTableAdvancedFilterPanel();
        panel.AttachToGrid(grid);

        // The user adds a filter on Side and picks Equals; the value box then shows Buy.
        typeof(swTableAdvancedFilterPanel).GetMethod("CreateFilterPanel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, new object[] { side });
        ((ComboBox)panel.Controls.Find("cmbFilterByOperator", true).Single()).SelectedItem = FilterOperator.Equals;
        await grid.ProcessUpdate();

        Assert.Equal(new[] { "Buy", "Buy" }, grid.FilteredDataList.Select(x => x.Side.ToString()));
    }

    [Fact]
    public void Update_RemovingTwoRows_DropsBothInTheSameUpdate()
    {
        var kept = _grid.DataList.Where(x => x.Coin != "BTC").ToArray();
        Load(kept);

        Assert.Equal(new[] { "ETH", "SOL" }, _grid.DisplayRows.Select(x => x.Row.Coin).OrderBy(x => x));
    }
}
