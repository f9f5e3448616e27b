// Stands in for the CheckBoxComboBox control of the "PresentationControls" library (not served by
// NuGet): a combo box whose drop-down lists its items as check boxes. Each check or uncheck raises
// CheckBoxCheckedChanged with the item's check box as sender, and the box shows the checked items.
using System.Windows.Forms;

namespace PresentationControls;

public class CheckBoxComboBox : ComboBox
{
    private readonly List<CheckBoxComboBoxItem> _checkBoxItems = new List<CheckBoxComboBoxItem>();
    private readonly FlowLayoutPanel _checkBoxPanel;
    private readonly ToolStripDropDown _popup;

    public CheckBoxComboBox()
    {
        DropDownStyle = ComboBoxStyle.DropDown;
        _checkBoxPanel = new FlowLayoutPanel
        {
            FlowDirection = FlowDirection.TopDown,
            WrapContents = false,
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink
        };
        _popup = new ToolStripDropDown { Padding = Padding.Empty, AutoClose = true };
        _popup.Items.Add(new ToolStripControlHost(_checkBoxPanel) { Padding = Padding.Empty, Margin = Padding.Empty, AutoSize = true });
    }

    /// <summary>
    /// Raised with the CheckBoxComboBoxItem whose Checked changed as sender.
    /// </summary>
    public event EventHandler CheckBoxCheckedChanged;

    protected override void OnDropDown(EventArgs e)
    {
        base.OnDropDown(e);
        SyncCheckBoxItems();
        BeginInvoke((Action)(() =>
        {
            DroppedDown = false;
            _checkBoxPanel.MinimumSize = new System.Drawing.Size(Width, 0);
            _popup.Show(this, 0, Height);
        }));
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        // The text shows the checked items; it is not typed.
        e.Handled = true;
        base.OnKeyPress(e);
    }

    internal void OnItemCheckedChanged(CheckBoxComboBoxItem item)
    {
        Text = string.Join(", ", _checkBoxItems.Where(x => x.Checked).Select(x => x.Text));
        CheckBoxCheckedChanged?.Invoke(item, EventArgs.Empty);
    }

    private void SyncCheckBoxItems()
    {
        for (var i = 0; i < Items.Count; i++)
        {
            if (i < _checkBoxItems.Count && Equals(_checkBoxItems[i].ComboBoxItem, Items[i])) continue;
            if (i < _checkBoxItems.Count)
            {
                _checkBoxPanel.Controls.Remove(_checkBoxItems[i]);
                _checkBoxItems[i].Dispose();
                _checkBoxItems[i] = new CheckBoxComboBoxItem(this, Items[i]);
            }
            else
            {
                _checkBoxItems.Add(new CheckBoxComboBoxItem(this, Items[i]));
            }
            _checkBoxPanel.Controls.Add(_checkBoxItems[i]);
            _checkBoxPanel.Controls.SetChildIndex(_checkBoxItems[i], i);
        }

        while (_checkBoxItems.Count > Items.Count)
        {
            var last = _checkBoxItems[_checkBoxItems.Count - 1];
            _checkBoxItems.RemoveAt(_checkBoxItems.Count - 1);
            _checkBoxPanel.Controls.Remove(last);
            last.Dispose();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _popup.Dispose();
        }
        base.Dispose(disposing);
    }
}

public class CheckBoxComboBoxItem : CheckBox
{
    public CheckBoxComboBoxItem(CheckBoxComboBox owner, object comboBoxItem)
    {
        OwningCheckBoxComboBox = owner;
        ComboBoxItem = comboBoxItem;
        Text = owner.GetItemText(comboBoxItem);
        AutoSize = true;
        Font = owner.Font;
    }

    public CheckBoxComboBox OwningCheckBoxComboBox { get; }

    /// <summary>
    /// The entry of the combo box's Items that this check box stands for.
    /// </summary>
    public object ComboBoxItem { get; }

    protected override void OnCheckedChanged(EventArgs e)
    {
        base.OnCheckedChanged(e);
        OwningCheckBoxComboBox.OnItemCheckedChanged(this);
    }
}
