/*
 * Describes an image or text affix that a DisplayColumn shows before or after its cell values. The
 * factory methods build an affix and, through AddAffix, append it to the column's Prefixes or
 * Suffixes list, so creating an affix also registers it. Image affixes reserve a 16-pixel
 * placeholder and text affixes a 30-pixel one. The grid raises CellMouseClickEvent through the
 * internal RaiseCellMouseClickEvent. Of the properties, only IsVisible, Name, HideForBlankValues
 * and DisplayOnGroupedRows lack JsonIgnore, so they are the only ones Newtonsoft.Json writes.
 */
using Newtonsoft.Json;
using Sandwich.Theming;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using static Sandwich.Theming.ThemeDGV;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public class Affix
    {
        #region Constructor

        /// <summary>
        /// Builds and registers the affix through AddAffix with a 16-pixel placeholder, then
        /// attaches the image callback, so the affix is already in the column's list before
        /// GetImageMethod is set.
        /// </summary>
        public static Affix AddImageAffix(AffixType affixType, DisplayColumn displayColumn, DisplayColumnAffixType displayColumnAffixType, PropertyInfo valueProperty, bool isVisible, Func<object, Image> getImageMethod, string name, bool displayOnGroupedRows = true)
        {
            var returnAffix = AddAffix(affixType, displayColumn, displayColumnAffixType, valueProperty, isVisible, name, 16, displayOnGroupedRows);
            returnAffix.GetImageMethod = getImageMethod;

            return returnAffix;
        }

        /// <summary>
        /// Same as the image factory but reserves 30 pixels and stores a fixed text plus an
        /// optional colour callback; either may be null.
        /// </summary>
        public static Affix AddTextAffix(AffixType affixType, DisplayColumn displayColumn, DisplayColumnAffixType displayColumnAffixType, PropertyInfo valueProperty, string textValue, bool isVisible, Func<object, object, DataGridViewCell, DataGridViewCellStyle, FontColour> textFontColourMethod, string name, bool displayOnGroupedRows = true)
        {
            var returnAffix = AddAffix(affixType, displayColumn, displayColumnAffixType, valueProperty, isVisible, name, 30, displayOnGroupedRows);
            returnAffix.TextFontColour = textFontColourMethod;
            returnAffix.TextValue = textValue;

            return returnAffix;
        }

        /// <summary>
        /// With setPropMembersColSettings the affix takes the name the column settings know it by.
        /// </summary>
        public static Affix AddImageAffix(AffixType affixType, DisplayColumn displayColumn, DisplayColumnAffixType displayColumnAffixType, PropertyInfo valueProperty, bool isVisible, Func<object, Image> getImageMethod, bool setPropMembersColSettings = false)
            => AddImageAffix(affixType, displayColumn, displayColumnAffixType, valueProperty, isVisible, getImageMethod, setPropMembersColSettings ? "Icon" : null);

        /// <summary>
        /// The affix is named after suffixDgvDataBoundProperty, the row property it stands for.
        /// </summary>
        public static Affix AddTextAffix(AffixType affixType, DisplayColumn displayColumn, DisplayColumnAffixType displayColumnAffixType, PropertyInfo valueProperty, string textValue = null, bool isVisible = true, Func<object, object, DataGridViewCell, DataGridViewCellStyle, FontColour> getFontColour = null, bool setPropMembersColSettings = false, string suffixDgvDataBoundProperty = null)
            => AddTextAffix(affixType, displayColumn, displayColumnAffixType, valueProperty, textValue, isVisible, getFontColour, suffixDgvDataBoundProperty ?? (setPropMembersColSettings ? "Currency" : null));

        /// <summary>
        /// Appends to displayColumn.Prefixes for Prefix and Suffixes for Suffix, so a column's
        /// affixes keep the order they were created in; an affix of any other AffixType is returned
        /// without being added to either list. displayColumn must not be null when affixType is
        /// Prefix or Suffix.
        /// </summary>
        public static Affix AddAffix(AffixType affixType, DisplayColumn displayColumn, DisplayColumnAffixType displayColumnAffixType, PropertyInfo valueProperty, bool isVisible, string name, int placeholderSize, bool displayOnGroupedRows = true)
        {
            var returnAffix = new Affix()
            {
                AffixType = affixType,
                DisplayColumn = displayColumn,
                Type = displayColumnAffixType,
                ValueProperty = valueProperty,
                IsVisible = isVisible,
                PlaceHolderSize = placeholderSize,
                Name = name,
                DisplayOnGroupedRows=displayOnGroupedRows
            };

            if (affixType == AffixType.Prefix)
                displayColumn.Prefixes.Add(returnAffix);
            else if (affixType == AffixType.Suffix)
                displayColumn.Suffixes.Add(returnAffix);

            return returnAffix;
        }

        #endregion
        #region Events

        public event EventHandler<CellAffixClickEventArgs> CellMouseClickEvent;

        /// <summary>
        /// With no subscribers the click is ignored.
        /// </summary>
        internal void RaiseCellMouseClickEvent(CellAffixClickEventArgs cellAffixClickEventArgs)
        {      
            CellMouseClickEvent?.Invoke(this, cellAffixClickEventArgs);           
        }

        #endregion
        #region Properties

        [JsonIgnore]
        public DisplayColumn DisplayColumn { get; set; }

        [JsonIgnore]
        public AffixType AffixType { get; set; }
        [JsonIgnore]
        public bool AllowUserToChangeVisibility { get; set; } = true;
        /// <summary>
        /// Serialized, so a user's visibility choice can be saved and restored by Name.
        /// </summary>
        public bool IsVisible { get; set; }
        [JsonIgnore]
        public Func<object, DataGridViewCell, bool> OverrideIsVisible { get; set; }
        public string Name { get; set; }
        [JsonIgnore]
        public DisplayColumnAffixType Type { get; set; }
        [JsonIgnore]
        public PropertyInfo ValueProperty { get; set; }
        [JsonIgnore]
        public string TextValue { get; set; }
        [JsonIgnore]
        public Func<object, object, DataGridViewCell, DataGridViewCellStyle, FontColour> TextFontColour { get; set; }
        [JsonIgnore]
        public Func<object, Image> GetImageMethod { get; set; }
        /// <summary>
        /// The factories always overwrite this default with 16 or 30.
        /// </summary>
        [JsonIgnore]
        public int PlaceHolderSize { get; set; } = 16;
        /// <summary>
        /// Also serialized, together with DisplayOnGroupedRows below.
        /// </summary>
        public bool HideForBlankValues { get; set; } = true;
        public bool DisplayOnGroupedRows { get; set; } = true;

        #endregion
    }
}
