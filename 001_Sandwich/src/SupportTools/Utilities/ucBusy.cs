using Sandwich.CustomControls;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static Sandwich.Theming.ThemeColors;
using static Sandwich.Theming.ThemeIcons;

namespace Sandwich.SupportTools.Utilities
{
    public class ucBusy : UserControl
    {
        private IContainer components;
        private PictureBox picBusyLoading;
        private swLabel lblMessage;
        private List<Control> _controlsToDisable = new List<Control>(); // To track disabled controls

        // Constructor to initialize the UserControl
        public ucBusy(Control parent)
        {
            InitializeComponent();
            // Only this constructor checks parent; the message overload passes it on unchecked,
            // and SetupBusyControl reads parent.Height.
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent)); // Ensure a parent is provided
            }
            SetupBusyControl(parent);
            BringToFront();
        }

        // Constructor to initialize the UserControl with custom message and GIF option
        public ucBusy(Control parent, string message, bool onlyGif = false)
        {
            InitializeComponent();
            SetupBusyControl(parent, message, onlyGif);
        }

        private void SetupBusyControl(Control parent, string message = "Loading...", bool onlyGif = false)
        {
            UpdateMessage(message);
            // Parent is assigned before sizing and centring, and the centring below reads the
            // parent's own Height and Width, not its client area.
            Parent = parent;

            if (onlyGif)
            {
                Size = new Size(128, 128);
                picBusyLoading.Image = ThemeIcons.GetGif(ThemeGifTypes.LoadingOption1_128);
                BorderStyle = BorderStyle.None;
                lblMessage.Visible = false;  // Hide the label when only GIF is needed
                picBusyLoading.Dock = DockStyle.Fill; // Fill the control when only GIF is needed
            }
            else
            {
                Size = new Size(160, 40);
                picBusyLoading.Image = ThemeIcons.GetGif(ThemeGifTypes.LoadingOption1_32);
                BorderStyle = BorderStyle.FixedSingle;
                lblMessage.Visible = true; // Show the label when GIF is not the only element
                picBusyLoading.Dock = DockStyle.Left; // Adjust the GIF to the left when label is also shown
            }

            // Position the UserControl directly in the middle of the parent form
            Top = (parent.Height - Height) / 2;  // Center vertically
            Left = (parent.Width - Width) / 2;   // Center horizontally

            SetTheme(); // Apply the theme

            BringToFront(); // Ensure the control is the topmost
        }

        // Apply the theme and customize appearance
        private void SetTheme()
        {
            this.BackColor = FRM_BackColor;
            lblMessage.ForeColor = LBL_PlainText;
        }

        // Show the control and disable other controls
        public void Show()
        {
            // InvokeRequired check for thread safety
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run Show, so a
                // background caller continues only after the other controls are locked.
                Invoke(new Action(() => Show()));
                return;
            }

            // Disable the non-busy controls and track them
            if (Parent != null)
            {
                // Only controls that were enabled when Show ran are disabled and added to the
                // list, so Close re-enables just those and leaves controls that were already
                // disabled untouched. Calling Show twice adds nothing new, because the first call
                // already disabled them.
                foreach (Control control in Parent.Controls)
                {
                    if (control != this && control.Enabled)
                    {
                        control.Enabled = false;  // Disable other controls
                        _controlsToDisable.Add(control); // Track the control
                    }
                }
            }

            base.Show();
            BringToFront();  // Ensure the control is visible
        }

        // Update the message of the control
        public void UpdateMessage(string message)
        {
            // InvokeRequired check for thread safety
            if (InvokeRequired)
            {
                Invoke(new Action(() => UpdateMessage(message)));
                return;
            }

            lblMessage.Text = message;  // Update the message text
        }

        // Close the control and re-enable other controls
        public void Close()
        {
            // InvokeRequired check for thread safety
            if (InvokeRequired)
            {
                Invoke(new Action(() => Close()));
                return;
            }

            // Re-enable all tracked controls
            foreach (Control control in _controlsToDisable)
            {
                control.Enabled = true;
            }
            _controlsToDisable.Clear();

            // The tracked controls are re-enabled before the overlay is hidden, and the list is
            // cleared so a later Show starts from an empty list.
            Hide();  // Hide the User Control

            // If Parent is null (indicating no form), dispose of the control
            if (this.Parent == null)
            {
                this.Dispose();  // Manually dispose of the user control
            }
        }

        protected override void Dispose(bool disposing)
        {
            // InvokeRequired check for thread safety
            if (InvokeRequired)
            {
                Invoke(new Action(() => Dispose(disposing)));
                return;
            }

            // components is never assigned in the code shown, so this branch runs only if it has
            // been set.
            if (disposing && (components != null))
            {
                components.Dispose();  // Dispose of the components explicitly
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            picBusyLoading = new PictureBox();
            lblMessage = new swLabel();
            ((ISupportInitialize)picBusyLoading).BeginInit();
            SuspendLayout();
            // 
            // picBusyLoading
            // 
            picBusyLoading.Dock = DockStyle.Left;
            picBusyLoading.Image = Properties.Resources.Message32px;
            picBusyLoading.Location = new System.Drawing.Point(0, 0);
            picBusyLoading.Margin = new Padding(4, 3, 4, 3);
            picBusyLoading.Name = "picBusyLoading";
            picBusyLoading.Size = new Size(47, 46);
            picBusyLoading.SizeMode = PictureBoxSizeMode.Zoom;
            picBusyLoading.TabIndex = 2;
            picBusyLoading.TabStop = false;
            // 
            // lblMessage
            // 
            lblMessage.Dock = DockStyle.Fill;
            lblMessage.FontWeighting = swLabel.FontWeight.Default;
            lblMessage.HideInPrivacyMode = false;
            lblMessage.LabelType = swLabel.Type.PlainText;
            lblMessage.Location = new System.Drawing.Point(47, 0);
            lblMessage.Margin = new Padding(4, 0, 4, 0);
            lblMessage.Name = "lblMessage";
            lblMessage.PrivacyModeReplacementText = "***";
            lblMessage.Size = new Size(140, 46);
            lblMessage.TabIndex = 3;
            lblMessage.Text = "Loading...";
            lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblMessage.WidgetLabelFontSize = 15F;
            // 
            // ucBusy
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(lblMessage);
            Controls.Add(picBusyLoading);
            Margin = new Padding(4, 3, 4, 3);
            Name = "ucBusy";
            Size = new Size(187, 46);
            ((ISupportInitialize)picBusyLoading).EndInit();
            ResumeLayout(false);
        }
    }
}
