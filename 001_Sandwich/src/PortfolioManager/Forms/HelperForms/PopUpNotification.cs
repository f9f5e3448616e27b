/*
 * Holds the text and display settings for one pop-up message, plus the actions passed in when it
 * is created. Only the text and callbacks are set in the constructor, and both are read-only
 * afterwards; every other setting has a public setter. Equals treats two notifications as the same
 * when their text, type, colours, font style and close-button flag match.
 */
using System;
using System.Drawing;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
  public class PopUpNotification
  {
    public string RawText { get; private set; } = "";
    public Color TextForeColour { get; set; } = System.Drawing.Color.FromArgb(64, 64, 64);
    public Color BackColor { get; set; } = Color.AliceBlue;

    public bool ShowCloseButton { get; set; } = true;
    /// <summary>
    /// Called with text only, this gives an empty CallBacks array because of params.
    /// </summary>
    public PopUpNotification(string rawText, params Action[] callbacks)
    {
      RawText = rawText;
      CallBacks = callbacks;
    }

    public Action[] CallBacks { get; private set; }
    public PopUpType PopUpType { get; set; }
    public FontStyle FontStyle { get; set; }
    public Image Image { get; set; }
    public Color LinkColour { get; set; }
    public bool CloseAfterLinkClick { get; set; }
    public bool SetLastLogAfterClose { get; set; } = false;

    public override bool Equals(object? obj)
    {
      if (obj == null)
        return false;

      var other = obj as PopUpNotification;

      if (other is null)
        return false;

      // Image, CallBacks, CloseAfterLinkClick and SetLastLogAfterClose are not compared, so
      // notifications that differ only in these count as equal.
      return this.RawText == other.RawText && this.PopUpType == other.PopUpType
          && this.TextForeColour == other.TextForeColour && this.FontStyle == other.FontStyle
          && this.BackColor == other.BackColor && this.LinkColour == other.LinkColour
          && this.ShowCloseButton == other.ShowCloseButton;
    }
  }
}
