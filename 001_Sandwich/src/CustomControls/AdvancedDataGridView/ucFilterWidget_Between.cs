/*
 * Shows a compact header for a between (min to max) quick filter and opens a range editor in a
 * borderless floating form below it. Clicking the arrow loads the current Filter bounds into the
 * popup, places the form and starts a mouse hook. Clicking outside or losing focus hides it and
 * drops unconfirmed edits. Done or Clear copies the values into Filter and raises FilterChanged.
 */
namespace Sandwich.CustomControls.AdvancedDataGridView;
public partial class ucFilterWidget_Between : UserControl, IQuickFilterWidget
{
    private FlowDirection _flowDirection;
    private Guid _filterWidgetId;
    public FilterBy Filter { get; }=new();
    public event EventHandler<QuickFilterWidgetValueChangedEventArgs>? FilterChanged;
    /*
    * Properties and initialization
    */

    ucFilterWidget_Between_Popup ucFilterWidget_Between_Popup = new ucFilterWidget_Between_Popup();
    /// <summary>
    /// Borderless top-level form that hosts the popup so it can extend past this control's bounds.
    /// </summary>
    Form container = new Form();
    public ucFilterWidget_Between(DisplayColumn filterByColumn)
    {
        InitializeComponent();
        _filterWidgetId= Guid.NewGuid();
        // Both bounds start at 0, the same pair that Clear produces.
        Filter = new()
        {
            Value = 0m,
            Value2 = 0m,
            FilterByColumn = filterByColumn,
            FilterOperator = FilterOperator.Between
        };

        ucFilterWidget_Between_Popup .FilterConfigured += UcFilterWidget_Between_Popup_FilterConfigured;
        container.FormBorderStyle = FormBorderStyle.None;
        container.Size=ucFilterWidget_Between_Popup.Size;

        container.LostFocus += Container_LostFocus;

        // Show then Hide creates the form's window handle now but keeps it hidden until the arrow
        // is clicked.
        container.Show();
        container.Hide();
    }

  
    /// <summary>
    /// On a mouse action outside the form, ends the hook subscription started in lblAdd_Click and
    /// hides the popup.
    /// </summary>
    private void MouseHook_MouseAction(object? sender, EventArgs e)
    {
        if (!container.Bounds.Contains(Control.MousePosition))
        {
            PortfolioManager.Forms.MouseHook.MouseAction -= MouseHook_MouseAction;
            PortfolioManager.Forms.MouseHook.Stop(_filterWidgetId);
            container.Hide();
        }

    }

    private void Container_LostFocus(object? sender, EventArgs e)
    {
        // Resets the editor text to the committed Filter bounds so unconfirmed typing is dropped.
        ucFilterWidget_Between_Popup.MinValue=(decimal)Filter.Value;
        ucFilterWidget_Between_Popup.MaxValue = (decimal)Filter.Value2;
        container.Hide();
    }


    public string FilterName
    {
        get => lblName.Text;
        set => lblName.Text = value;
    }

    /*
    * UI Events
    */

    private void lblAdd_Click(object? sender, EventArgs e)
    {
        ucFilterWidget_Between_Popup.MinValue =(decimal)Filter.Value;
        ucFilterWidget_Between_Popup.MaxValue = (decimal)Filter.Value2;
        ucFilterWidget_Between_Popup.Parent = container;
        ucFilterWidget_Between_Popup.Dock = DockStyle.Fill;
        ucFilterWidget_Between_Popup.BringToFront();
        ucFilterWidget_Between_Popup.Visible = true;
        Point pp = PointToScreen(Point.Empty);
       
      
        // Left-to-right aligns the form's left edge with this control; otherwise its right edge
        // lines up with the top panel, e.g. pp.X 500, panel 175 wide, form 238 wide, margin 4
        // gives X 433.
        if (_flowDirection == FlowDirection.LeftToRight)
        {
            container.Location = new Point(
               pp.X,
               pp.Y + pnlTop.Height + pnlTop.Margin.Top

           );
        }
        else
        {
            container.Location = new Point(
               pp.X + pnlTop.Width - container.Width - pnlTop.Margin.Left,
               pp.Y + pnlTop.Height + pnlTop.Margin.Top
           );
        }

        PortfolioManager.Forms.MouseHook.MouseAction += MouseHook_MouseAction;
        PortfolioManager.Forms.MouseHook.Start(_filterWidgetId);
        container.Show();
    }

    public void SetSize(FlowDirection flowDirection,Size parentSize)
    {
        // Remembered so lblAdd_Click can choose the popup placement.
        _flowDirection = flowDirection;
        if (flowDirection == FlowDirection.LeftToRight)
            Width = 150;
        else
            Width = parentSize.Width;
    }

   

    private void UcFilterWidget_Between_Popup_FilterConfigured(object? sender, EventArgs e)
    {
        Filter.FilterOperator = FilterOperator.Between;
        ucFilterWidget_Between_Popup.Parent = null;
        ucFilterWidget_Between_Popup.Visible = false;
        Filter.Value = ucFilterWidget_Between_Popup.MinValue;
        Filter.Value2=ucFilterWidget_Between_Popup.MaxValue;
        // An empty box reads as decimal.MinValue or MaxValue, giving an open bound; only both at
        // 0, as Clear sets, turns the filter off.
        if(Filter.Value.Equals(0m) && Filter.Value2.Equals(0m))
            Filter.FilterOperator= FilterOperator.NoFilter;

        FilterChanged?.Invoke(this, new QuickFilterWidgetValueChangedEventArgs(new List<FilterBy> { Filter }));
  
        container.Hide();
    }

  
     


   
}
