/*
 * Handles three context menu clicks on the grid: choosing a column format, applying a column
 * template, and hiding the column the menu targets. Each handler reads its target from menu item
 * Tags, changes the display columns, then awaits an update that refreshes columns and the memory
 * table from existing data, without rebuilding the display tree or auto-scrolling. Exceptions are
 * logged, not rethrown, because async void handlers have no caller to catch them.
 */
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using MITEVEX.Engine.Logging;
using System;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
	public partial class swDataGridView<T> : DataGridView, IswDataGridView where T : IDisplayObject, IAggregator<T>, new()
	{

		private async void tmiColumnFormatSubItemClicked(object sender, EventArgs e)
		{
			try
			{
				if (sender is swToolStripMenuItem tmi && tmiColumnFormat.Tag is DisplayColumn displayColumn)
				{

					// A ColumnFormatting tag replaces the selected format; any other tag object is
					// stored as the selected format option.
					if (tmi.Tag is ColumnFormatting columnFormatting)
					{
						displayColumn.ColumnFormatting_SelectedFormat = columnFormatting;
					}
					else
					{
						displayColumn.FormatCellValueSelectedOption = tmi.Tag;
					}

					//Update the header text padding according to the size the suffixes take
					foreach (DataGridViewColumn column in base.Columns)
					{
						if (column.DataPropertyName == displayColumn.DataBoundProperty.Name)
						{
							// Only the right padding changes, keeping left, top and bottom, so
							// cells reserve the width that GetTotalAffixPlaceHolderSize returns
							// for this column's suffixes.
							int totalStringSize = GetTotalAffixPlaceHolderSize(displayColumn.Suffixes);
							column.DefaultCellStyle.Padding = new Padding(column.DefaultCellStyle.Padding.Left, column.DefaultCellStyle.Padding.Top, totalStringSize, column.DefaultCellStyle.Padding.Bottom);
							InvalidateColumn(column.Index);
							// Stops at the first grid column bound to this property.
							break;
						}
					}
					DgvUpdateInformation dui = new DgvUpdateInformation()
					{
						UpdateDisplayTree = false,
						UpdateDisplayColumns = true,
						UpdateMemoryTable = true,
						AllowAutoScroll = false,
						UseExistingData = true
					};
					await ProcessUpdate(dui);
				}
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error(ex, nameof(tmiColumnFormatSubItemClicked));

			}
		}



		private async void tmiColumnViewSubItemClicked(object? sender, EventArgs e)
		{
			try
			{
				if (sender is swToolStripMenuItem tmi && tmi.Tag is AdvancedGridViewTemplate ct)
				{
					await UpdateDisplayColumnsFrom(ct.DisplayColumns);
				}
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error(ex, nameof(tmiColumnViewSubItemClicked));
			}
		}

		private async void tmiHideCurrentColumn_Click(object? sender, EventArgs e)
		{
			try
			{
				if (tmiHideCurrentColumn.Tag is DisplayColumn displayColumn)
				{
					displayColumn.IsVisible = false;
					DgvUpdateInformation dui = new DgvUpdateInformation()
					{
						UpdateDisplayTree = false,
						UpdateDisplayColumns = true,
						UpdateMemoryTable = true,
						AllowAutoScroll = false,
						UseExistingData = true
					};
					await ProcessUpdate(dui);
				}
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error(ex, nameof(tmiHideCurrentColumn_Click));
			}
		}
	}
}
