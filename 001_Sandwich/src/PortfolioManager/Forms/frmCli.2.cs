/*
 * A dockable window holding one command-line control that fills the form, with a background that
 * follows the current theme color. On load it marks itself loaded and applies the layout stored
 * under its Name. On closing it builds a layout and passes it to the layout manager to save.
 * Before load, GetFormLayout hands back the stored layout unchanged.
 */
namespace Sandwich.PortfolioManager.Forms;

using MITEVEX.Engine.Logging;
using global::Sandwich.Forms;
using global::Sandwich.Properties;
using global::Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Utils = global::Sandwich.Forms.Utils;

public partial class frmCli : DockContent, IIconProvider, IFormLayout {
    /// <summary>
    /// Set only by the Load handler; while false, GetFormLayout passes the stored layout through
    /// instead of building a new one.
    /// </summary>
    private bool _loaded = false;
    private System.ComponentModel.IContainer components;
    private swCLIWindow swcliWindow1;
    public frmCli()
    {
        InitializeComponent();
        BackColor = ThemeColors.FRM_BackColor;
        // Static event subscription; Dispose removes it so the theme event no longer holds a
        // reference to this form.
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }
    private void ThemeColors_ThemeChanged(object sender, EventArgs e) {
        BackColor = ThemeColors.FRM_BackColor;
    }
    public System.Drawing.Icon GetTabIcon() => Utils.IconFromImage(Resources.Terminal_Green);
    public void SaveFormLayoutConfig() {
        if(_loaded == false)
            return;
    }
    public FormLayout GetFormLayout()
    {
        if (_loaded == false) {
           return ApplicationLayoutManager.Instance.GetFormLayout(Name);

        }

        // Once loaded, the form reports its Name with an empty config list.
        FormLayout ret = new FormLayout()
        {
            FormName = Name,
            FormLayoutConfigs = new List<FormLayoutConfig>()
        };
        return ret;
    }

    public async Task SetFormLayout(FormLayout layout)
    {
    }
    private async void frmCli_Load(object sender, EventArgs e)
    {
        try
        {
            // Set before the layout is applied, so the flag is already true even if SetFormLayout
            // throws.
            _loaded = true;
            await SetFormLayout(ApplicationLayoutManager.Instance.GetFormLayout(Name));
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, $"{nameof(frmCli_Load)}");
        }
     }

    private void frmCli_FormClosing(object sender, FormClosingEventArgs e)
    {
        try
        {
            FormLayout layout = GetFormLayout();
            ApplicationLayoutManager.Instance.SaveFormLayout(layout);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, $"{nameof(frmCli_FormClosing)}");
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Unsubscribed whether or not disposing is true, unlike the component container.
        ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        swcliWindow1 = new swCLIWindow();
        SuspendLayout();
        // 
        // swcliWindow1
        // 
        swcliWindow1.CancelOpperationTriggered = false;
        swcliWindow1.CommandWaitingForUserInput = false;
        swcliWindow1.Dock = DockStyle.Fill;
        swcliWindow1.Location = new System.Drawing.Point(0, 0);
        swcliWindow1.Name = "swcliWindow1";
        swcliWindow1.SelectedAccount = null;
        swcliWindow1.SelectedInstrument = null;
        swcliWindow1.Size = new System.Drawing.Size(800, 450);
        swcliWindow1.TabIndex = 0;
        // 
        // frmCli
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(800, 450);
        Controls.Add(swcliWindow1);
        Name = "frmCli";
        Text = "Command Line";
        Load += frmCli_Load;
        ResumeLayout(false);
    }
}
