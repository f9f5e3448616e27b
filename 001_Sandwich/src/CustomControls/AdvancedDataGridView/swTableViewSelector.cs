/*
 * Lists the view templates stored for a grid and applies the chosen one's display columns to that
 * grid. SetGrid keeps the grid and fills the list from AdvancedGridViewTemplate.GetTemplate,
 * looked up by the grid's Name. Selecting an item shows its description, and the Load View button
 * passes that template's DisplayColumns to UpdateDisplayColumnsFrom. SetGrid must be called before
 * the button is clicked with an item selected, because the click handler uses the stored grid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Sandwich.PortfolioManager.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swTableViewSelector : UserControl
    {
        private IswDataGridView _grid;
        public swTableViewSelector()
        {
            InitializeComponent();
        }
        public void SetGrid(IswDataGridView grid)
        {
            _grid = grid;
            var templates = AdvancedGridViewTemplate.GetTemplate(_grid.Name);
            SetupRadioButtons(templates);
        }
        private void SetupRadioButtons(IEnumerable<AdvancedGridViewTemplate> templates)
        {
            // Clearing first means a second SetGrid call replaces the list instead of appending to
            // it.
            swLstViews.Items.Clear();
            foreach (var item in templates)
            {
                swLstViews.Items.Add(item);
            }
        }
        private void Rb_Click(object sender, EventArgs e)
        {
            if (sender is swRadioButton rb)
            {
                if (rb.Tag is AdvancedGridViewTemplate template)
                {
                    if (template.DataGridName == _grid.Name)
                    {
                        _grid.UpdateDisplayColumnsFrom(template.DisplayColumns);
                    }
                }
            }
        }

        private void swListBox1_SelectedValueChanged(object sender, EventArgs e)
        {
            if (sender is swListBox lst)
            {
                if (lst.SelectedItem is AdvancedGridViewTemplate template)
                {
                    swLblDescription.Text = template.TemplateDescription;
                    return;
                }
            }
            // Reached when nothing is selected or the selection is not a template, so the label
            // never keeps an old description.
            swLblDescription.Text = string.Empty;
        }

        private void swBtnApply_Click(object sender, EventArgs e)
        {
            if (swLstViews.SelectedItem is AdvancedGridViewTemplate template)
            {
                _grid.UpdateDisplayColumnsFrom(template.DisplayColumns);
            }
        }
    }
}
