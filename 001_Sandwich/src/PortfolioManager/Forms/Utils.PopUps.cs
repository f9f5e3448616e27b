using Sandwich.PortfolioManager.Forms.HelperForms;

namespace Sandwich.Forms
{
    public static partial class Utils
    {
        /// <summary>
        /// Shows the notification as a banner in the pop-up panel, in place of any banner of the
        /// same type. Each bracketed part of its text becomes a link to the callback of the same
        /// position.
        /// </summary>
        public static void CreatePopUpNotification(PopUpNotification popUp, Panel panel)
        {
            if (panel.InvokeRequired)
            {
                panel.BeginInvoke(new Action(() => CreatePopUpNotification(popUp, panel)));
                return;
            }

            RemovePopUpNotification(popUp.PopUpType, panel);

            var banner = new Panel { Dock = DockStyle.Top, Height = 35, BackColor = popUp.BackColor, Tag = popUp };
            var label = new LinkLabel
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                ForeColor = popUp.TextForeColour,
                LinkColor = popUp.LinkColour,
                ActiveLinkColor = popUp.LinkColour,
                Font = new Font(panel.Font, popUp.FontStyle),
            };

            var text = new System.Text.StringBuilder();
            var links = new List<(int Start, int Length)>();
            var rest = popUp.RawText;
            int open;
            while ((open = rest.IndexOf('[')) >= 0 && rest.IndexOf(']', open) > open)
            {
                int close = rest.IndexOf(']', open);
                text.Append(rest, 0, open);
                links.Add((text.Length, close - open - 1));
                text.Append(rest, open + 1, close - open - 1);
                rest = rest.Substring(close + 1);
            }
            text.Append(rest);
            label.Text = text.ToString();
            label.Links.Clear();
            for (int i = 0; i < links.Count; i++)
                label.Links.Add(links[i].Start, links[i].Length, i);
            label.LinkClicked += (_, e) =>
            {
                var index = (int)e.Link.LinkData;
                if (popUp.CallBacks != null && index < popUp.CallBacks.Length)
                    popUp.CallBacks[index]?.Invoke();
                if (popUp.CloseAfterLinkClick)
                    RemovePopUpNotification(popUp.PopUpType, panel);
            };
            banner.Controls.Add(label);

            if (popUp.Image != null)
                banner.Controls.Add(new PictureBox { Dock = DockStyle.Left, Width = 35, Image = popUp.Image, SizeMode = PictureBoxSizeMode.CenterImage });

            if (popUp.ShowCloseButton)
            {
                var close = new Button { Dock = DockStyle.Right, Width = 35, Text = "✕", FlatStyle = FlatStyle.Flat, ForeColor = popUp.TextForeColour };
                close.FlatAppearance.BorderSize = 0;
                close.Click += (_, _) => RemovePopUpNotification(popUp.PopUpType, panel);
                banner.Controls.Add(close);
            }

            panel.Controls.Add(banner);
            panel.Height = panel.Controls.Count * banner.Height;
            panel.Visible = true;
        }

        /// <summary>
        /// The control's name and those of its parents, innermost first: "pnlPrice < ucDOM < frmDOMTrader".
        /// </summary>
        public static string GetControlHierarchy(Control? control)
        {
            var names = new List<string>();
            for (; control != null; control = control.Parent)
                names.Add(control.Name);
            return string.Join(" < ", names);
        }

        /// <summary>
        /// Takes the banner of that type out of the pop-up panel; the panel hides when none is
        /// left.
        /// </summary>
        public static void RemovePopUpNotification(PopUpType popUpType, Panel panel)
        {
            if (panel.InvokeRequired)
            {
                panel.BeginInvoke(new Action(() => RemovePopUpNotification(popUpType, panel)));
                return;
            }

            foreach (var banner in panel.Controls.OfType<Panel>().Where(x => (x.Tag as PopUpNotification)?.PopUpType == popUpType).ToList())
            {
                panel.Controls.Remove(banner);
                banner.Dispose();
            }

            panel.Height = Math.Max(1, panel.Controls.Count) * 35;
            panel.Visible = panel.Controls.Count > 0;
        }
    }
}
