/*
 * Holds the text, colours, font style, image, type and link callbacks for a pop-up notification,
 * with defaults set on the text colour, background and close button. Equality compares only what
 * decides how the notification looks, so two notifications built from the same text and styling
 * match even with different callbacks.
 */
using System;
using System.Drawing;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public class PopUpNotification
    {
        public string RawText { get; private set; } = "";

        public Color TextForeColour { get; set; } = Color.FromArgb(64, 64, 64); // Defaults

        public Color BackColor { get; set; } = Color.AliceBlue;

        public bool ShowCloseButton { get; set; } = true;

        /// <summary>
        /// When called with only the text, params makes CallBacks an empty array.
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
        public bool SetLastLogAfterClose { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            PopUpNotification other = obj as PopUpNotification;
            if (other == null)
            {
                return false;
            }

            // CallBacks, Image, CloseAfterLinkClick and SetLastLogAfterClose are not compared.
            return (RawText == other.RawText &&
                PopUpType == other.PopUpType &&
                TextForeColour == other.TextForeColour &&
                FontStyle == other.FontStyle &&
                BackColor == other.BackColor &&
                LinkColour == other.LinkColour &&
                ShowCloseButton == other.ShowCloseButton);
        }
    }
}
