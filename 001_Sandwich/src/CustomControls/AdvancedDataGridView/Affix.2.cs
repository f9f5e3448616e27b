using Newtonsoft.Json;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Theming;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView;
public class Affix
{
    /// <summary>
    /// Factory method to create an affix that returns an image from whatever the previous aggregate value a an affix is linked to and a source property
    /// </summary>
    public static Affix AddImageAffix(
        AffixType affixType,
        DisplayColumn displayColumn,
        DisplayColumnAffixType displayColumnAffixType,
        PropertyInfo valueProperty,
        bool isVisible,
        Func<object, Image> getImageMethod,
        string name,
        bool displayOnGroupedRows = true)
    {

        // Image affixes reserve a 16 pixel placeholder.
        Affix s = AddAffix(affixType, displayColumn, displayColumnAffixType, valueProperty, isVisible, name, 16, displayOnGroupedRows);
        s.GetImageMethod = getImageMethod;
        return s;
    }
    /// <summary>
    /// Factory method to create an affix that shows text (with or around) based on a source property.
    /// </summary>
    public static Affix AddTextAffix(
        AffixType affixType, 
        DisplayColumn displayColumn, 
        DisplayColumnAffixType displayColumnAffixType, 
        PropertyInfo valueProperty,
        string textValue,
        bool isVisible, 
        Func<object, object, DataGridViewCell, DataGridViewCellStyle, ThemeDGV.FontColour> textFontColourMethod,
        string name,
        bool displayOnGroupedRows = true)
    {
        // Text affixes reserve a 30 pixel placeholder, wider than images.
        Affix s = AddAffix(affixType, displayColumn, displayColumnAffixType, valueProperty, isVisible, name, 30, displayOnGroupedRows);

        s.TextFontColour = textFontColourMethod;
        s.TextValue = textValue;
        return s;
    }


    /// <summary>
    /// Creates the affix and registers it on the column's Prefixes or Suffixes, so calling it twice
    /// adds a duplicate.
    /// </summary>
    public static Affix AddAffix(
        AffixType affixType,
        DisplayColumn displayColumn,
        DisplayColumnAffixType displayColumnAffixType, 
        PropertyInfo valueProperty,
        bool isVisible, 
        string name, 
        int placeholderSize,
        bool displayOnGroupedRows = true)
    {
        Affix s = new Affix()
        {
            AffixType = affixType,
            DisplayColumn = displayColumn,
            Type = displayColumnAffixType,
            ValueProperty = valueProperty,
            IsVisible = isVisible,
            PlaceHolderSize = placeholderSize,
            Name = name,
            DisplayOnGroupedRows = displayOnGroupedRows

        };
        #region adding it to the correct collection
        // Any other AffixType value leaves the affix off both lists, though it is still returned.
        switch (affixType)
        {
            case AffixType.Prefix:
                displayColumn.Prefixes.Add(s);
                break;
            case AffixType.Suffix:
                displayColumn.Suffixes.Add(s);
                break;
        }
        #endregion
        return s;
    }

    /// <summary>
    /// Raised through RaiseCellMouseClickEvent when a cell affix is clicked.
    /// </summary>
    public event EventHandler<CellAffixClickEventArgs> CellMouseClickEvent;

    internal void RaiseCellMouseClickEvent(CellAffixClickEventArgs cellAffixClickEventArgs)
    {
        CellMouseClickEvent?.Invoke(this, cellAffixClickEventArgs);
    }


    #region properties and fields
    /// <summary>
    /// if set, GetImage and GetText will not work.
    /// </summary>
    [JsonIgnore]
    public DisplayColumn DisplayColumn { get; set; }
    /// <summary>
    /// Not serialized; it is set again when the affix is created with its factory.
    /// </summary>
    [JsonIgnore]
    public AffixType AffixType { get; set; }
    /// <summary>
    /// Must be set
    /// </summary>
    public bool IsVisible { get; set; }
    /// <summary>
    /// Set first, and if set overrides IsVisible... 
    /// hack to allow isvisible be overridden and changed as needed. if set this function must return a non null(for later use) value but also must have IsVisible set correctly
    /// </summary>
    [JsonIgnore]
    public Func<object, DataGridViewCell, bool> OverrideIsVisible { get; set; } // hack to allow isvisible be overridden....
    /// <summary>
    /// Name and the visibility flags are the only members written to JSON; delegates, the property
    /// and the column stay out.
    /// </summary>
    public string Name { get; set; }
    [JsonIgnore]
    public DisplayColumnAffixType Type { get; set; }
    [JsonIgnore]
    public PropertyInfo ValueProperty { get; set; }
    /// <summary>
    /// if set this text is used by the affix
    /// </summary>
    [JsonIgnore]
    public string TextValue { get; set; }
    /// <summary>
    /// if set the text returned is coloured
    /// </summary>
    [JsonIgnore]
    public Func<object, object, DataGridViewCell, DataGridViewCellStyle, ThemeDGV.FontColour> TextFontColour { get; set; }
    /// <summary>
    /// if set the image is grabbed through this
    /// </summary>
    [JsonIgnore]
    public Func<object, Image> GetImageMethod { get; set; }
    /// <summary>
    /// If set to false, the user cannot change the visibility by using the menu (since not all are controlable using the current method)
    /// </summary>
    [JsonIgnore]
    public bool AllowUserToChangeVisibility { get; set; } = true;
    /// <summary>
    /// if value and text(when no image) if they are empty dont display on the row
    /// </summary>
    public bool HideForBlankValues { get; set; } = true;
    /// <summary>
    /// if set to false will not display on a group row, will leave a blank space
    /// </summary>
    public bool DisplayOnGroupedRows { get; set; } = true;
    /// <summary>
    /// Feeds the column's right padding total; the factories set 16 for images and 30 for text.
    /// </summary>
    [JsonIgnore]
    public int PlaceHolderSize { get; set; } = 16;
    #endregion
}
