/*
 * Builds a fixed catalogue of named column layouts for data grids and hands them out as
 * GridViewTemplate objects. GetTemplates holds one single-quoted JSON literal per layout. It turns
 * each literal into standard double-quoted JSON, pairs it with a grid key and a template label,
 * and can narrow the list to one grid. A caller then reads Settings, which parses Json with
 * Newtonsoft.Json into a Sandwich.Forms.GridViewSettings on every read, while ToString gives the
 * template label as the object's text. Nothing is shared between calls: every call to GetTemplates
 * builds new objects and new strings, so callers may change what they receive without affecting
 * later calls.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// One named layout for one grid: the JSON that describes its columns, the grid it belongs to
    /// and its label. Instances come from GetTemplates, which sets all three properties through
    /// object initialisers; there is no constructor logic, so an instance made elsewhere starts
    /// with every property null.
    /// </summary>
    public class GridViewTemplate
    {
        /// <summary>
        /// Standard JSON text for one layout: an object with a GridViewName and a ColumnSettings
        /// array. Settings parses this text on demand, so it must hold valid JSON before Settings
        /// is read. GetTemplates always stores the double-quoted form produced by Replace, never
        /// the raw single-quoted literal.
        /// </summary>
        public string? Json { get; set; }

        /// <summary>
        /// Grid key that GetTemplates filters on, compared by ordinal, case-sensitive equality. For
        /// example, "dgvOrders" returns its two templates while "dgvorders" returns none. Every
        /// template built below sets this to the same text as the GridViewName inside its Json. The
        /// filter reads only this property, so the two agree only because each Add call repeats the
        /// name.
        /// </summary>
        public string? DataGridName { get; set; }
        /// <summary>
        /// Label of the layout. GetTemplates uses exactly three values, "Minimal View", "Default
        /// View" and "Extended View", so one grid can offer several layouts under different labels.
        /// It is also the text ToString returns.
        /// </summary>
        public string? TemplateName { get; set; }

        /// <summary>
        /// Parses Json on every read rather than caching the result. Two reads therefore return two
        /// separate GridViewSettings objects, and edits made to one are neither seen by the other
        /// nor written back into Json. Json must be set first. When a loop needs the settings, read
        /// them once into a local: the dgvPositions layouts hold 52 column entries each, and all of
        /// them are parsed on every access.
        /// </summary>
        public Sandwich.Forms.GridViewSettings Settings => Newtonsoft.Json.JsonConvert.DeserializeObject<Sandwich.Forms.GridViewSettings>(Json);

        /// <summary>
        /// Gives the object a text form, so anything that turns a template into a string shows its
        /// label, such as "Default View", instead of the type name that object.ToString would
        /// produce.
        /// </summary>
        public override string ToString()
        {
            // The null-coalescing fallback keeps a template whose TemplateName was never set from
            // returning null; such a template renders as an empty string.
            return TemplateName ?? "";
        }

        /// <summary>
        /// Returns the catalogue in a fixed order, 14 templates in all. First come the
        /// dgvKeyManager layout, the three dgvBalances layouts, the three dgvPositions layouts and
        /// the two dgvOrders layouts. One layout each follows for dgvUCRecentOrders,
        /// dgvEffectiveExposure, dgvPositionsDMA, dgvOrdersDMA and dgvRecentOrdersDMA. With a null
        /// or empty gridViewName all 14 come back. Otherwise only the templates whose DataGridName
        /// equals it are returned, in that same order. So "dgvPositions" yields Minimal, Default
        /// and Extended, and an unknown name yields an empty list, never null.
        /// </summary>
        public static List<GridViewTemplate> GetTemplates(string? gridViewName = null)
        {
            // Filled in insertion order: the order of the Add calls further down is the order
            // callers receive, both with and without filtering.
            List<GridViewTemplate> result = new List<GridViewTemplate>();

            // Layouts are written as verbatim strings using single quotes, so no escaping is
            // needed. Replace later turns every apostrophe into a double quote, which means no
            // header, tooltip or format text may contain an apostrophe: it would become a quote
            // and close the JSON string early. This layout has nine columns, with ColumnIndex and
            // DisplayIndex each covering 0 to 8. UserID and Permissions swap places (ColumnIndex 5
            // and 4, DisplayIndex 4 and 5). Five entries are Checked, and Blank has an empty
            // header and width 203. The whitespace after the closing brace is ignored by JSON
            // parsing.
            string json_dgvKeyManager_minimal = @"{
      'GridViewName': 'dgvKeyManager',
      'ColumnSettings': [
        {
          'ColumnName': 'Exchange',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 120,
          'Checked': true,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Site',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': true,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'AccountName',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 161,
          'Checked': true,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Valid',
          'ColumnIndex': 3,
          'DisplayIndex': 3,
          'Width': 37,
          'Checked': true,
          'ColumnHeaderText': 'Valid',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'UserID',
          'ColumnIndex': 5,
          'DisplayIndex': 4,
          'Width': 65,
          'Checked': false,
          'ColumnHeaderText': 'UserID',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Permissions',
          'ColumnIndex': 4,
          'DisplayIndex': 5,
          'Width': 134,
          'Checked': false,
          'ColumnHeaderText': 'Permissions',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Created',
          'ColumnIndex': 6,
          'DisplayIndex': 6,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Created',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Expiry',
          'ColumnIndex': 7,
          'DisplayIndex': 7,
          'Width': 96,
          'Checked': false,
          'ColumnHeaderText': 'Expiry',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Blank',
          'ColumnIndex': 8,
          'DisplayIndex': 8,
          'Width': 203,
          'Checked': true,
          'ColumnHeaderText': '',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }
";

            // Minimal balances layout: 14 columns, with ColumnIndex and DisplayIndex each covering
            // 0 to 13 exactly once. Four are Checked: Exchange, Equity (coin), Value (USD) and
            // UPnL (USD). The two indexes differ on most rows; Column8 (Asset Kind), for example,
            // has ColumnIndex 11 but DisplayIndex 3. ColumnFormat values are written as .NET
            // format strings. 'N2' would render 1234.5 as 1,234.50 in an English culture, 'G' and
            // 'g' use the general numeric form, and 'HH:mm:ss.ffff' prints a time with four digits
            // of fractional seconds. Entries with a numeric format carry PaddingRight 30; the rest
            // carry 0.
            string json_dgvBalances_minimal = @"{
      'GridViewName': 'dgvBalances',
      'ColumnSettings': [
        {
          'ColumnName': 'Column3',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 136,
          'Checked': true,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column7',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn165',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 161,
          'Checked': false,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column8',
          'ColumnIndex': 11,
          'DisplayIndex': 3,
          'Width': 129,
          'Checked': false,
          'ColumnHeaderText': 'Asset Kind',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn169',
          'ColumnIndex': 3,
          'DisplayIndex': 4,
          'Width': 80,
          'Checked': false,
          'ColumnHeaderText': 'Coin',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn171',
          'ColumnIndex': 4,
          'DisplayIndex': 5,
          'Width': 123,
          'Checked': true,
          'ColumnHeaderText': 'Equity (coin)',
          'ToolTip': '',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'PriceInUserCurrency',
          'ColumnIndex': 5,
          'DisplayIndex': 6,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Price (USD)',
          'ToolTip': 'Price in user specified currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'colValueUserCurrency',
          'ColumnIndex': 9,
          'DisplayIndex': 7,
          'Width': 119,
          'Checked': true,
          'ColumnHeaderText': 'Value (USD)',
          'ToolTip': 'User specified currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column6',
          'ColumnIndex': 10,
          'DisplayIndex': 8,
          'Width': 108,
          'Checked': true,
          'ColumnHeaderText': 'UPnL (USD)',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 8,
          'DisplayIndex': 9,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (BTC)',
          'ToolTip': '',
          'ColumnFormat': 'g',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column5',
          'ColumnIndex': 6,
          'DisplayIndex': 10,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (coin)',
          'ToolTip': '',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'colValueBTC',
          'ColumnIndex': 7,
          'DisplayIndex': 11,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Value (BTC)',
          'ToolTip': '',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column1',
          'ColumnIndex': 12,
          'DisplayIndex': 12,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'T-Stamp',
          'ToolTip': '',
          'ColumnFormat': 'HH:mm:ss.ffff',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column4',
          'ColumnIndex': 13,
          'DisplayIndex': 13,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'UserCoin',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }";

            // Default balances layout: 16 columns, with ColumnIndex and DisplayIndex each covering
            // 0 to 15 once. Thirteen are Checked; only Available (Coin), T-Stamp and UserCoin are
            // not. It adds BaseCurrency_UPnl and BaseCurrency_NAV, which neither other balances
            // layout has, and leaves out Column5. Several columns keep their ColumnName but take a
            // different ColumnIndex and header than in the minimal layout. For example,
            // colValueUserCurrency is ColumnIndex 9 with header 'Value (USD)' there, but
            // ColumnIndex 8 with header 'NAV (USD)' here. Code that compares layouts cannot assume
            // a column keeps its index or header across templates.
            string json_dgvBalances_default = @"{
      'GridViewName': 'dgvBalances',
      'ColumnSettings': [
        {
          'ColumnName': 'Column3',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 136,
          'Checked': true,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column7',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': true,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn165',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 161,
          'Checked': true,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column8',
          'ColumnIndex': 13,
          'DisplayIndex': 3,
          'Width': 129,
          'Checked': true,
          'ColumnHeaderText': 'Asset Kind',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn169',
          'ColumnIndex': 3,
          'DisplayIndex': 4,
          'Width': 80,
          'Checked': true,
          'ColumnHeaderText': 'Coin',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PriceInUserCurrency',
          'ColumnIndex': 9,
          'DisplayIndex': 5,
          'Width': 112,
          'Checked': true,
          'ColumnHeaderText': 'Price (USD)',
          'ToolTip': 'Price in user specified currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn171',
          'ColumnIndex': 4,
          'DisplayIndex': 6,
          'Width': 155,
          'Checked': true,
          'ColumnHeaderText': 'Wallet Balance (Coin)',
          'ToolTip': '',
          'ColumnFormat': 'g',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'BaseCurrency_UPnl',
          'ColumnIndex': 5,
          'DisplayIndex': 7,
          'Width': 119,
          'Checked': true,
          'ColumnHeaderText': 'UPnL (Coin)',
          'ToolTip': '',
          'ColumnFormat': 'g',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'BaseCurrency_NAV',
          'ColumnIndex': 6,
          'DisplayIndex': 8,
          'Width': 119,
          'Checked': true,
          'ColumnHeaderText': 'NAV (Coin)',
          'ToolTip': '',
          'ColumnFormat': 'g',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column6',
          'ColumnIndex': 7,
          'DisplayIndex': 9,
          'Width': 118,
          'Checked': true,
          'ColumnHeaderText': 'UPnL (USD)',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'colValueUserCurrency',
          'ColumnIndex': 8,
          'DisplayIndex': 10,
          'Width': 117,
          'Checked': true,
          'ColumnHeaderText': 'NAV (USD)',
          'ToolTip': 'User specified currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 10,
          'DisplayIndex': 11,
          'Width': 118,
          'Checked': true,
          'ColumnHeaderText': 'UPnL (BTC)',
          'ToolTip': '',
          'ColumnFormat': 'g',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'colValueBTC',
          'ColumnIndex': 11,
          'DisplayIndex': 12,
          'Width': 110,
          'Checked': true,
          'ColumnHeaderText': 'NAV (BTC)',
          'ToolTip': '',
          'ColumnFormat': 'g',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'AvailableBalance',
          'ColumnIndex': 12,
          'DisplayIndex': 13,
          'Width': 116,
          'Checked': false,
          'ColumnHeaderText': 'Available (Coin)',
          'ToolTip': '',
          'ColumnFormat': 'g',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column1',
          'ColumnIndex': 14,
          'DisplayIndex': 14,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'T-Stamp',
          'ToolTip': '',
          'ColumnFormat': 'HH:mm:ss.ffff',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column4',
          'ColumnIndex': 15,
          'DisplayIndex': 15,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'UserCoin',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }";

            // Extended balances layout: the 14 column names of the minimal layout plus
            // AvailableBalance, headed 'Available', for 15 entries. Every entry except UserCoin is
            // Checked, so T-Stamp, UPnL (coin), Value (BTC) and UPnL (BTC) appear here although
            // the minimal layout leaves them unchecked. Widths match the minimal layout except for
            // four wider money columns: Value (USD) 123, UPnL (USD) 115, Value (BTC) 107 and UPnL
            // (BTC) 110.
            string json_dgvBalances_extended = @"{
      'GridViewName': 'dgvBalances',
      'ColumnSettings': [
        {
          'ColumnName': 'Column3',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 136,
          'Checked': true,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column7',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': true,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn165',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 161,
          'Checked': true,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column8',
          'ColumnIndex': 11,
          'DisplayIndex': 3,
          'Width': 129,
          'Checked': true,
          'ColumnHeaderText': 'Asset Kind',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn169',
          'ColumnIndex': 3,
          'DisplayIndex': 4,
          'Width': 80,
          'Checked': true,
          'ColumnHeaderText': 'Coin',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn171',
          'ColumnIndex': 4,
          'DisplayIndex': 5,
          'Width': 123,
          'Checked': true,
          'ColumnHeaderText': 'Equity (coin)',
          'ToolTip': '',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column5',
          'ColumnIndex': 6,
          'DisplayIndex': 6,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'UPnL (coin)',
          'ToolTip': '',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'PriceInUserCurrency',
          'ColumnIndex': 5,
          'DisplayIndex': 7,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'Price (USD)',
          'ToolTip': 'Price in user specified currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'colValueUserCurrency',
          'ColumnIndex': 9,
          'DisplayIndex': 8,
          'Width': 123,
          'Checked': true,
          'ColumnHeaderText': 'Value (USD)',
          'ToolTip': 'User specified currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column6',
          'ColumnIndex': 10,
          'DisplayIndex': 9,
          'Width': 115,
          'Checked': true,
          'ColumnHeaderText': 'UPnL (USD)',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'colValueBTC',
          'ColumnIndex': 7,
          'DisplayIndex': 10,
          'Width': 107,
          'Checked': true,
          'ColumnHeaderText': 'Value (BTC)',
          'ToolTip': '',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 8,
          'DisplayIndex': 11,
          'Width': 110,
          'Checked': true,
          'ColumnHeaderText': 'UPnL (BTC)',
          'ToolTip': '',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column1',
          'ColumnIndex': 12,
          'DisplayIndex': 12,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'T-Stamp',
          'ToolTip': '',
          'ColumnFormat': 'HH:mm:ss.ffff',
          'PaddingRight': 0
        },
 {
          'ColumnName': 'AvailableBalance',
          'ColumnIndex': 10,
          'DisplayIndex': 7,
          'Width': 123,
          'Checked': true,
          'ColumnHeaderText': 'Available',
          'ToolTip': '',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column4',
          'ColumnIndex': 13,
          'DisplayIndex': 13,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'UserCoin',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }";

            // Minimal positions layout: 52 entries, with ColumnIndex and DisplayIndex each
            // covering 0 to 51 once. Only five are Checked: Exchange, Symbol (Exch), Entry Value
            // (User), UPnL (User) and the final Column46. Column46 has an empty header and width
            // 1102. Curr (User) sits far from its ColumnIndex 19, at DisplayIndex 8. 'N8' shows
            // eight decimal places, and 'dd-MMM-yy' gives day, abbreviated month and two-digit
            // year. 'P2' multiplies by 100, so a value of 0.0523 would read 5.23 with a percent
            // sign.
            string json_dgvPositions_minimal = @"{
      'GridViewName': 'dgvPositions',
      'ColumnSettings': [
        {
          'ColumnName': 'Column3',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 120,
          'Checked': true,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column7',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn165',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 150,
          'Checked': false,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn169',
          'ColumnIndex': 3,
          'DisplayIndex': 3,
          'Width': 203,
          'Checked': false,
          'ColumnHeaderText': 'Symbol',
          'ToolTip': 'A generalised symbol by Sandwhich it has consistency across all instruments',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column13',
          'ColumnIndex': 4,
          'DisplayIndex': 4,
          'Width': 133,
          'Checked': true,
          'ColumnHeaderText': 'Symbol (Exch)',
          'ToolTip': 'The actual symbol of the instrument as it is reported by the exchange',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn171',
          'ColumnIndex': 5,
          'DisplayIndex': 5,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Type',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PositionSide',
          'ColumnIndex': 6,
          'DisplayIndex': 6,
          'Width': 91,
          'Checked': false,
          'ColumnHeaderText': 'Position Side',
          'ToolTip': 'Long / Short / Net',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column5',
          'ColumnIndex': 7,
          'DisplayIndex': 7,
          'Width': 126,
          'Checked': true,
          'ColumnHeaderText': 'Entry Value (User)',
          'ToolTip': 'The value of the position quantity (i.e. Qty_exch) in terms of the current value of the user specified currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column12',
          'ColumnIndex': 19,
          'DisplayIndex': 8,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (User)',
          'ToolTip': 'User Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 9,
          'DisplayIndex': 9,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Entry Price',
          'ToolTip': '',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column2',
          'ColumnIndex': 10,
          'DisplayIndex': 10,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Mark Price',
          'ToolTip': '',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column6',
          'ColumnIndex': 11,
          'DisplayIndex': 11,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Liq Price',
          'ToolTip': '',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn172',
          'ColumnIndex': 8,
          'DisplayIndex': 12,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'UPnL (User)',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column24',
          'ColumnIndex': 33,
          'DisplayIndex': 13,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (User)',
          'ToolTip': 'Realised Pnl in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column8',
          'ColumnIndex': 12,
          'DisplayIndex': 14,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'Margin',
          'ToolTip': 'Margin Mode',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column1',
          'ColumnIndex': 13,
          'DisplayIndex': 15,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Lever',
          'ToolTip': 'Leverage',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column4',
          'ColumnIndex': 14,
          'DisplayIndex': 16,
          'Width': 70,
          'Checked': false,
          'ColumnHeaderText': 'Expiry',
          'ToolTip': '',
          'ColumnFormat': 'dd-MMM-yy',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column9',
          'ColumnIndex': 15,
          'DisplayIndex': 17,
          'Width': 40,
          'Checked': false,
          'ColumnHeaderText': 'Delta',
          'ToolTip': '',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column10',
          'ColumnIndex': 17,
          'DisplayIndex': 18,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Base)',
          'ToolTip': 'Base Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column11',
          'ColumnIndex': 18,
          'DisplayIndex': 19,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Quote)',
          'ToolTip': 'Quote Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column15',
          'ColumnIndex': 23,
          'DisplayIndex': 20,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Exch)',
          'ToolTip': 'Quantity as reported by the Exchange',
          'ColumnFormat': 'N4',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column43',
          'ColumnIndex': 21,
          'DisplayIndex': 21,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Exch) Unit',
          'ToolTip': 'This is the unit in which the Qty (Exch) is measured. It can be a Contract or Currency (e.g. BTC)',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column14',
          'ColumnIndex': 20,
          'DisplayIndex': 22,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Settle)',
          'ToolTip': 'Settlement Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column44',
          'ColumnIndex': 22,
          'DisplayIndex': 23,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Cont. Multiplier',
          'ToolTip': 'The multiplier to be applied in the case where Qty (unit) as in terms of the number of contracts',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column16',
          'ColumnIndex': 24,
          'DisplayIndex': 24,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Base)',
          'ToolTip': 'Quantity in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column17',
          'ColumnIndex': 25,
          'DisplayIndex': 25,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Quote)',
          'ToolTip': 'Quantity in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column18',
          'ColumnIndex': 26,
          'DisplayIndex': 26,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Last Price',
          'ToolTip': '',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column19',
          'ColumnIndex': 27,
          'DisplayIndex': 27,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'Liq %',
          'ToolTip': 'Liquidation Percentage From Mark',
          'ColumnFormat': 'P2',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column20',
          'ColumnIndex': 28,
          'DisplayIndex': 28,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (Base)',
          'ToolTip': 'Unrealised Pnl in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column21',
          'ColumnIndex': 29,
          'DisplayIndex': 29,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (Quote)',
          'ToolTip': 'Unrealised Pnl in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column40',
          'ColumnIndex': 30,
          'DisplayIndex': 30,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (Settle)',
          'ToolTip': 'Unrealised Pnl in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column22',
          'ColumnIndex': 31,
          'DisplayIndex': 31,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (Base)',
          'ToolTip': 'Realised Pnl in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column23',
          'ColumnIndex': 32,
          'DisplayIndex': 32,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (Quote)',
          'ToolTip': 'Realised Pnl in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column41',
          'ColumnIndex': 34,
          'DisplayIndex': 33,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (Settle)',
          'ToolTip': 'Realised Pnl in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column25',
          'ColumnIndex': 35,
          'DisplayIndex': 34,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (Base)',
          'ToolTip': 'Total Pnl in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column26',
          'ColumnIndex': 36,
          'DisplayIndex': 35,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (Quote)',
          'ToolTip': 'Total Pnl in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column27',
          'ColumnIndex': 37,
          'DisplayIndex': 36,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (User)',
          'ToolTip': 'Total Pnl in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column42',
          'ColumnIndex': 38,
          'DisplayIndex': 37,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (Settle)',
          'ToolTip': 'Total Pnl in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column28',
          'ColumnIndex': 39,
          'DisplayIndex': 38,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (Base)',
          'ToolTip': 'Initial Margin in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column29',
          'ColumnIndex': 40,
          'DisplayIndex': 39,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (Quote)',
          'ToolTip': 'Initial Margin in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column30',
          'ColumnIndex': 41,
          'DisplayIndex': 40,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (User)',
          'ToolTip': 'Initial Margin in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column31',
          'ColumnIndex': 42,
          'DisplayIndex': 41,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (Settle)',
          'ToolTip': 'Initial Margin in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column32',
          'ColumnIndex': 43,
          'DisplayIndex': 42,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (Base)',
          'ToolTip': 'Maintenance Margin in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column33',
          'ColumnIndex': 44,
          'DisplayIndex': 43,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (Quote)',
          'ToolTip': 'Maintenance Margin in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column34',
          'ColumnIndex': 45,
          'DisplayIndex': 44,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (User)',
          'ToolTip': 'Maintenance Margin in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column35',
          'ColumnIndex': 46,
          'DisplayIndex': 45,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (Settle)',
          'ToolTip': 'Maintenance Margin in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column36',
          'ColumnIndex': 47,
          'DisplayIndex': 46,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (Base)',
          'ToolTip': 'Total Margin in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column37',
          'ColumnIndex': 48,
          'DisplayIndex': 47,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (Quote)',
          'ToolTip': 'Total Margin in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column38',
          'ColumnIndex': 49,
          'DisplayIndex': 48,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (User)',
          'ToolTip': 'Total Margin in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column39',
          'ColumnIndex': 50,
          'DisplayIndex': 49,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (Settle)',
          'ToolTip': 'Total Margin in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column45',
          'ColumnIndex': 16,
          'DisplayIndex': 50,
          'Width': 80,
          'Checked': false,
          'ColumnHeaderText': 'T-Stamp',
          'ToolTip': '',
          'ColumnFormat': 'HH:mm:ss.ffff',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column46',
          'ColumnIndex': 51,
          'DisplayIndex': 51,
          'Width': 1102,
          'Checked': true,
          'ColumnHeaderText': '',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }";

            // Default positions layout: the same 52 column names as the minimal layout, with 13
            // Checked. These are Exchange, Account Name, Symbol (Exch), Type, Qty (Exch), Entry
            // Value (User), Entry Price, Mark Price, UPnL (User), Liq Price, Liq %, Margin and the
            // blank Column46. Qty (Exch) moves up to DisplayIndex 7 with format 'G'. Entry, Mark
            // and Liq Price use 'N2' here rather than the 'N8' of the minimal layout. Column46
            // narrows to width 41.
            string json_dgvPositions_default = @"{
      'GridViewName': 'dgvPositions',
      'ColumnSettings': [
        {
          'ColumnName': 'Column3',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 120,
          'Checked': true,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column7',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn165',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 150,
          'Checked': true,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn169',
          'ColumnIndex': 3,
          'DisplayIndex': 3,
          'Width': 209,
          'Checked': false,
          'ColumnHeaderText': 'Symbol',
          'ToolTip': 'A generalised symbol by Sandwhich it has consistency across all instruments',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column13',
          'ColumnIndex': 4,
          'DisplayIndex': 4,
          'Width': 220,
          'Checked': true,
          'ColumnHeaderText': 'Symbol (Exch)',
          'ToolTip': 'The actual symbol of the instrument as it is reported by the exchange',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PositionSide',
          'ColumnIndex': 6,
          'DisplayIndex': 5,
          'Width': 91,
          'Checked': false,
          'ColumnHeaderText': 'Position Side',
          'ToolTip': 'Long / Short / Net',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn171',
          'ColumnIndex': 5,
          'DisplayIndex': 6,
          'Width': 53,
          'Checked': true,
          'ColumnHeaderText': 'Type',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column15',
          'ColumnIndex': 23,
          'DisplayIndex': 7,
          'Width': 99,
          'Checked': true,
          'ColumnHeaderText': 'Qty (Exch)',
          'ToolTip': 'Quantity as reported by the Exchange',
          'ColumnFormat': 'G',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column5',
          'ColumnIndex': 7,
          'DisplayIndex': 8,
          'Width': 136,
          'Checked': true,
          'ColumnHeaderText': 'Entry Value (User)',
          'ToolTip': 'The value of the position quantity (i.e. Qty_exch) in terms of the current value of the user specified currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 9,
          'DisplayIndex': 9,
          'Width': 151,
          'Checked': true,
          'ColumnHeaderText': 'Entry Price',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column2',
          'ColumnIndex': 10,
          'DisplayIndex': 10,
          'Width': 126,
          'Checked': true,
          'ColumnHeaderText': 'Mark Price',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn172',
          'ColumnIndex': 8,
          'DisplayIndex': 11,
          'Width': 122,
          'Checked': true,
          'ColumnHeaderText': 'UPnL (User)',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column6',
          'ColumnIndex': 11,
          'DisplayIndex': 12,
          'Width': 139,
          'Checked': true,
          'ColumnHeaderText': 'Liq Price',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column19',
          'ColumnIndex': 27,
          'DisplayIndex': 13,
          'Width': 85,
          'Checked': true,
          'ColumnHeaderText': 'Liq %',
          'ToolTip': 'Liquidation Percentage From Mark',
          'ColumnFormat': 'P2',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column8',
          'ColumnIndex': 12,
          'DisplayIndex': 14,
          'Width': 139,
          'Checked': true,
          'ColumnHeaderText': 'Margin',
          'ToolTip': 'Margin Mode',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column1',
          'ColumnIndex': 13,
          'DisplayIndex': 15,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Lever',
          'ToolTip': 'Leverage',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column4',
          'ColumnIndex': 14,
          'DisplayIndex': 16,
          'Width': 133,
          'Checked': false,
          'ColumnHeaderText': 'Expiry',
          'ToolTip': '',
          'ColumnFormat': 'dd-MMM-yy',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column9',
          'ColumnIndex': 15,
          'DisplayIndex': 17,
          'Width': 68,
          'Checked': false,
          'ColumnHeaderText': 'Delta',
          'ToolTip': '',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column10',
          'ColumnIndex': 17,
          'DisplayIndex': 18,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Base)',
          'ToolTip': 'Base Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column11',
          'ColumnIndex': 18,
          'DisplayIndex': 19,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Quote)',
          'ToolTip': 'Quote Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column12',
          'ColumnIndex': 19,
          'DisplayIndex': 20,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (User)',
          'ToolTip': 'User Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column14',
          'ColumnIndex': 20,
          'DisplayIndex': 21,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Settle)',
          'ToolTip': 'Settlement Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column43',
          'ColumnIndex': 21,
          'DisplayIndex': 22,
          'Width': 30,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Exch) Unit',
          'ToolTip': 'This is the unit in which the Qty (Exch) is measured. It can be a Contract or Currency (e.g. BTC)',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column44',
          'ColumnIndex': 22,
          'DisplayIndex': 23,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Cont. Multiplier',
          'ToolTip': 'The multiplier to be applied in the case where Qty (unit) as in terms of the number of contracts',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column16',
          'ColumnIndex': 24,
          'DisplayIndex': 24,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Base)',
          'ToolTip': 'Quantity in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column17',
          'ColumnIndex': 25,
          'DisplayIndex': 25,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Quote)',
          'ToolTip': 'Quantity in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column18',
          'ColumnIndex': 26,
          'DisplayIndex': 26,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Last Price',
          'ToolTip': '',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column20',
          'ColumnIndex': 28,
          'DisplayIndex': 27,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (Base)',
          'ToolTip': 'Unrealised Pnl in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column21',
          'ColumnIndex': 29,
          'DisplayIndex': 28,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (Quote)',
          'ToolTip': 'Unrealised Pnl in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column40',
          'ColumnIndex': 30,
          'DisplayIndex': 29,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (Settle)',
          'ToolTip': 'Unrealised Pnl in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column22',
          'ColumnIndex': 31,
          'DisplayIndex': 30,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (Base)',
          'ToolTip': 'Realised Pnl in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column23',
          'ColumnIndex': 32,
          'DisplayIndex': 31,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (Quote)',
          'ToolTip': 'Realised Pnl in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column24',
          'ColumnIndex': 33,
          'DisplayIndex': 32,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (User)',
          'ToolTip': 'Realised Pnl in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column41',
          'ColumnIndex': 34,
          'DisplayIndex': 33,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (Settle)',
          'ToolTip': 'Realised Pnl in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column25',
          'ColumnIndex': 35,
          'DisplayIndex': 34,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (Base)',
          'ToolTip': 'Total Pnl in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column26',
          'ColumnIndex': 36,
          'DisplayIndex': 35,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (Quote)',
          'ToolTip': 'Total Pnl in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column27',
          'ColumnIndex': 37,
          'DisplayIndex': 36,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (User)',
          'ToolTip': 'Total Pnl in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column42',
          'ColumnIndex': 38,
          'DisplayIndex': 37,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (Settle)',
          'ToolTip': 'Total Pnl in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column28',
          'ColumnIndex': 39,
          'DisplayIndex': 38,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (Base)',
          'ToolTip': 'Initial Margin in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column29',
          'ColumnIndex': 40,
          'DisplayIndex': 39,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (Quote)',
          'ToolTip': 'Initial Margin in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column30',
          'ColumnIndex': 41,
          'DisplayIndex': 40,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (User)',
          'ToolTip': 'Initial Margin in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column31',
          'ColumnIndex': 42,
          'DisplayIndex': 41,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (Settle)',
          'ToolTip': 'Initial Margin in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column32',
          'ColumnIndex': 43,
          'DisplayIndex': 42,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (Base)',
          'ToolTip': 'Maintenance Margin in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column33',
          'ColumnIndex': 44,
          'DisplayIndex': 43,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (Quote)',
          'ToolTip': 'Maintenance Margin in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column34',
          'ColumnIndex': 45,
          'DisplayIndex': 44,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (User)',
          'ToolTip': 'Maintenance Margin in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column35',
          'ColumnIndex': 46,
          'DisplayIndex': 45,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (Settle)',
          'ToolTip': 'Maintenance Margin in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column36',
          'ColumnIndex': 47,
          'DisplayIndex': 46,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (Base)',
          'ToolTip': 'Total Margin in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column37',
          'ColumnIndex': 48,
          'DisplayIndex': 47,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (Quote)',
          'ToolTip': 'Total Margin in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column38',
          'ColumnIndex': 49,
          'DisplayIndex': 48,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (User)',
          'ToolTip': 'Total Margin in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column39',
          'ColumnIndex': 50,
          'DisplayIndex': 49,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (Settle)',
          'ToolTip': 'Total Margin in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column45',
          'ColumnIndex': 16,
          'DisplayIndex': 50,
          'Width': 80,
          'Checked': false,
          'ColumnHeaderText': 'T-Stamp',
          'ToolTip': '',
          'ColumnFormat': 'HH:mm:ss.ffff',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column46',
          'ColumnIndex': 51,
          'DisplayIndex': 51,
          'Width': 41,
          'Checked': true,
          'ColumnHeaderText': '',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }";


            // Extended positions layout: again 52 entries, now with 17 Checked. It adds Position
            // Side, UPnL (Settle) at DisplayIndex 9, Cont. Multiplier, Expiry and T-Stamp to the
            // visible set, and Liq % is left unchecked. Several formats differ from the default
            // layout: Qty (Exch), UPnL (Settle) and Cont. Multiplier use 'g', Liq Price uses 'G',
            // and Last Price uses 'N4'. The blank Column46 is width 32.
            string json_dgvPositions_extended = @"{
      'GridViewName': 'dgvPositions',
      'ColumnSettings': [
        {
          'ColumnName': 'Column3',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 81,
          'Checked': true,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column7',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn165',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 142,
          'Checked': true,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn169',
          'ColumnIndex': 3,
          'DisplayIndex': 3,
          'Width': 221,
          'Checked': false,
          'ColumnHeaderText': 'Symbol',
          'ToolTip': 'A generalised symbol by Sandwhich it has consistency across all instruments',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column13',
          'ColumnIndex': 4,
          'DisplayIndex': 4,
          'Width': 159,
          'Checked': true,
          'ColumnHeaderText': 'Symbol (Exch)',
          'ToolTip': 'The actual symbol of the instrument as it is reported by the exchange',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn171',
          'ColumnIndex': 5,
          'DisplayIndex': 5,
          'Width': 50,
          'Checked': true,
          'ColumnHeaderText': 'Type',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PositionSide',
          'ColumnIndex': 6,
          'DisplayIndex': 6,
          'Width': 68,
          'Checked': true,
          'ColumnHeaderText': 'Position Side',
          'ToolTip': 'Long / Short / Net',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column15',
          'ColumnIndex': 23,
          'DisplayIndex': 7,
          'Width': 92,
          'Checked': true,
          'ColumnHeaderText': 'Qty (Exch)',
          'ToolTip': 'Quantity as reported by the Exchange',
          'ColumnFormat': 'g',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 9,
          'DisplayIndex': 8,
          'Width': 115,
          'Checked': true,
          'ColumnHeaderText': 'Entry Price',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column40',
          'ColumnIndex': 30,
          'DisplayIndex': 9,
          'Width': 111,
          'Checked': true,
          'ColumnHeaderText': 'UPnL (Settle)',
          'ToolTip': 'Unrealised Pnl in Settlement Currency',
          'ColumnFormat': 'g',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column2',
          'ColumnIndex': 10,
          'DisplayIndex': 10,
          'Width': 92,
          'Checked': true,
          'ColumnHeaderText': 'Mark Price',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column6',
          'ColumnIndex': 11,
          'DisplayIndex': 11,
          'Width': 113,
          'Checked': true,
          'ColumnHeaderText': 'Liq Price',
          'ToolTip': '',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column44',
          'ColumnIndex': 22,
          'DisplayIndex': 12,
          'Width': 106,
          'Checked': true,
          'ColumnHeaderText': 'Cont. Multiplier',
          'ToolTip': 'The multiplier to be applied in the case where Qty (unit) as in terms of the number of contracts',
          'ColumnFormat': 'g',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column5',
          'ColumnIndex': 7,
          'DisplayIndex': 13,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'Entry Value (User)',
          'ToolTip': 'The value of the position quantity (i.e. Qty_exch) in terms of the current value of the user specified currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column14',
          'ColumnIndex': 20,
          'DisplayIndex': 14,
          'Width': 53,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Settle)',
          'ToolTip': 'Settlement Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn172',
          'ColumnIndex': 8,
          'DisplayIndex': 15,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'UPnL (User)',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column4',
          'ColumnIndex': 14,
          'DisplayIndex': 16,
          'Width': 70,
          'Checked': true,
          'ColumnHeaderText': 'Expiry',
          'ToolTip': '',
          'ColumnFormat': 'dd-MMM-yy',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column9',
          'ColumnIndex': 15,
          'DisplayIndex': 17,
          'Width': 39,
          'Checked': false,
          'ColumnHeaderText': 'Delta',
          'ToolTip': '',
          'ColumnFormat': 'G',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column10',
          'ColumnIndex': 17,
          'DisplayIndex': 18,
          'Width': 59,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Base)',
          'ToolTip': 'Base Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column11',
          'ColumnIndex': 18,
          'DisplayIndex': 19,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Quote)',
          'ToolTip': 'Quote Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column12',
          'ColumnIndex': 19,
          'DisplayIndex': 20,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (User)',
          'ToolTip': 'User Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column16',
          'ColumnIndex': 24,
          'DisplayIndex': 21,
          'Width': 96,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Base)',
          'ToolTip': 'Quantity in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column17',
          'ColumnIndex': 25,
          'DisplayIndex': 22,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Quote)',
          'ToolTip': 'Quantity in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column43',
          'ColumnIndex': 21,
          'DisplayIndex': 23,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Exch) Unit',
          'ToolTip': 'This is the unit in which the Qty (Exch) is measured. It can be a Contract or Currency (e.g. BTC)',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column18',
          'ColumnIndex': 26,
          'DisplayIndex': 24,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Last Price',
          'ToolTip': '',
          'ColumnFormat': 'N4',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column8',
          'ColumnIndex': 12,
          'DisplayIndex': 25,
          'Width': 70,
          'Checked': true,
          'ColumnHeaderText': 'Margin',
          'ToolTip': 'Margin Mode',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column19',
          'ColumnIndex': 27,
          'DisplayIndex': 26,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'Liq %',
          'ToolTip': 'Liquidation Percentage From Mark',
          'ColumnFormat': 'P2',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column1',
          'ColumnIndex': 13,
          'DisplayIndex': 27,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Lever',
          'ToolTip': 'Leverage',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column20',
          'ColumnIndex': 28,
          'DisplayIndex': 28,
          'Width': 119,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (Base)',
          'ToolTip': 'Unrealised Pnl in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column21',
          'ColumnIndex': 29,
          'DisplayIndex': 29,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (Quote)',
          'ToolTip': 'Unrealised Pnl in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column41',
          'ColumnIndex': 34,
          'DisplayIndex': 30,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (Settle)',
          'ToolTip': 'Realised Pnl in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column22',
          'ColumnIndex': 31,
          'DisplayIndex': 31,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (Base)',
          'ToolTip': 'Realised Pnl in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column23',
          'ColumnIndex': 32,
          'DisplayIndex': 32,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (Quote)',
          'ToolTip': 'Realised Pnl in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column24',
          'ColumnIndex': 33,
          'DisplayIndex': 33,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (User)',
          'ToolTip': 'Realised Pnl in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column42',
          'ColumnIndex': 38,
          'DisplayIndex': 34,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (Settle)',
          'ToolTip': 'Total Pnl in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column25',
          'ColumnIndex': 35,
          'DisplayIndex': 35,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (Base)',
          'ToolTip': 'Total Pnl in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column26',
          'ColumnIndex': 36,
          'DisplayIndex': 36,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (Quote)',
          'ToolTip': 'Total Pnl in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column27',
          'ColumnIndex': 37,
          'DisplayIndex': 37,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (User)',
          'ToolTip': 'Total Pnl in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column28',
          'ColumnIndex': 39,
          'DisplayIndex': 38,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (Base)',
          'ToolTip': 'Initial Margin in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column29',
          'ColumnIndex': 40,
          'DisplayIndex': 39,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (Quote)',
          'ToolTip': 'Initial Margin in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column30',
          'ColumnIndex': 41,
          'DisplayIndex': 40,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (User)',
          'ToolTip': 'Initial Margin in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column31',
          'ColumnIndex': 42,
          'DisplayIndex': 41,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (Settle)',
          'ToolTip': 'Initial Margin in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column32',
          'ColumnIndex': 43,
          'DisplayIndex': 42,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (Base)',
          'ToolTip': 'Maintenance Margin in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column33',
          'ColumnIndex': 44,
          'DisplayIndex': 43,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (Quote)',
          'ToolTip': 'Maintenance Margin in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column34',
          'ColumnIndex': 45,
          'DisplayIndex': 44,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (User)',
          'ToolTip': 'Maintenance Margin in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column35',
          'ColumnIndex': 46,
          'DisplayIndex': 45,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (Settle)',
          'ToolTip': 'Maintenance Margin in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column36',
          'ColumnIndex': 47,
          'DisplayIndex': 46,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (Base)',
          'ToolTip': 'Total Margin in Base Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column37',
          'ColumnIndex': 48,
          'DisplayIndex': 47,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (Quote)',
          'ToolTip': 'Total Margin in Quote Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column38',
          'ColumnIndex': 49,
          'DisplayIndex': 48,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (User)',
          'ToolTip': 'Total Margin in User Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column39',
          'ColumnIndex': 50,
          'DisplayIndex': 49,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (Settle)',
          'ToolTip': 'Total Margin in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column45',
          'ColumnIndex': 16,
          'DisplayIndex': 50,
          'Width': 80,
          'Checked': true,
          'ColumnHeaderText': 'T-Stamp',
          'ToolTip': '',
          'ColumnFormat': 'HH:mm:ss.ffff',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column46',
          'ColumnIndex': 51,
          'DisplayIndex': 51,
          'Width': 32,
          'Checked': true,
          'ColumnHeaderText': '',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }";


            // Default orders layout: 23 columns, with ColumnIndex and DisplayIndex each covering 0
            // to 22 once. Nine are Checked: Exchange, Account Name, Symbol (Exch), Kind,
            // OrderSide, Qty (Exch), Price, Filled Quantity and Cancel. Cancel, which is Column11
            // with ColumnIndex 7, is placed last at DisplayIndex 22 with width 50. Position Side,
            // with ColumnIndex 20, is shown early at DisplayIndex 5.
            string json_dgvOrders_default = @"{
      'GridViewName': 'dgvOrders',
      'ColumnSettings': [
        {
          'ColumnName': 'Column3',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 102,
          'Checked': true,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column7',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn165',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 150,
          'Checked': true,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column13',
          'ColumnIndex': 3,
          'DisplayIndex': 3,
          'Width': 184,
          'Checked': true,
          'ColumnHeaderText': 'Symbol (Exch)',
          'ToolTip': 'The actual symbol of the instrument as it is reported by the exchange',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column4',
          'ColumnIndex': 6,
          'DisplayIndex': 4,
          'Width': 55,
          'Checked': true,
          'ColumnHeaderText': 'Kind',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PositionSide',
          'ColumnIndex': 20,
          'DisplayIndex': 5,
          'Width': 51,
          'Checked': false,
          'ColumnHeaderText': 'Position Side',
          'ToolTip': 'Long / Short / Net',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column1',
          'ColumnIndex': 5,
          'DisplayIndex': 6,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'BuySell',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn171',
          'ColumnIndex': 4,
          'DisplayIndex': 7,
          'Width': 82,
          'Checked': true,
          'ColumnHeaderText': 'OrderSide',
          'ToolTip': 'The order side: Buy or Sell',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column10',
          'ColumnIndex': 11,
          'DisplayIndex': 8,
          'Width': 48,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Base)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column8',
          'ColumnIndex': 10,
          'DisplayIndex': 9,
          'Width': 49,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Quote)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column15',
          'ColumnIndex': 8,
          'DisplayIndex': 10,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'Qty (Exch)',
          'ToolTip': 'Quantity as reported by the Exchange',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column43',
          'ColumnIndex': 9,
          'DisplayIndex': 11,
          'Width': 72,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Exch) Unit',
          'ToolTip': 'This is the unit in which the Qty (Exch) is measured. It can be a Contract or Currency (e.g. BTC)',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 13,
          'DisplayIndex': 12,
          'Width': 91,
          'Checked': true,
          'ColumnHeaderText': 'Price',
          'ToolTip': 'Limit Price',
          'ColumnFormat': 'g',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column2',
          'ColumnIndex': 14,
          'DisplayIndex': 13,
          'Width': 102,
          'Checked': true,
          'ColumnHeaderText': 'Filled Quantity',
          'ToolTip': 'Quantity filled so far',
          'ColumnFormat': 'G',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column6',
          'ColumnIndex': 15,
          'DisplayIndex': 14,
          'Width': 94,
          'Checked': false,
          'ColumnHeaderText': 'Avg Price',
          'ToolTip': 'The average entry price so far',
          'ColumnFormat': 'N2',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'OrderType',
          'ColumnIndex': 16,
          'DisplayIndex': 15,
          'Width': 65,
          'Checked': false,
          'ColumnHeaderText': 'Order Type',
          'ToolTip': 'Market Order, Limit Order, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn172',
          'ColumnIndex': 18,
          'DisplayIndex': 16,
          'Width': 101,
          'Checked': false,
          'ColumnHeaderText': 'Time in Force',
          'ToolTip': 'GTC, FOK, IOC, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PostOnly',
          'ColumnIndex': 19,
          'DisplayIndex': 17,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Post Only',
          'ToolTip': 'True / False',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column5',
          'ColumnIndex': 17,
          'DisplayIndex': 18,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Order State',
          'ToolTip': 'Received, PartFilled, Filled, Cancelled, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column45',
          'ColumnIndex': 21,
          'DisplayIndex': 19,
          'Width': 80,
          'Checked': false,
          'ColumnHeaderText': 'T-Stamp',
          'ToolTip': '',
          'ColumnFormat': 'HH:mm:ss.ffff',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column19',
          'ColumnIndex': 22,
          'DisplayIndex': 20,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'Id',
          'ToolTip': 'Order Id',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column9',
          'ColumnIndex': 12,
          'DisplayIndex': 21,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Kind (Exch)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column11',
          'ColumnIndex': 7,
          'DisplayIndex': 22,
          'Width': 50,
          'Checked': true,
          'ColumnHeaderText': 'Cancel',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }";

            // Extended orders layout: the same 23 columns as the default orders layout, in the
            // same display order and with the same formats. It differs only in Checked and in four
            // widths. Position Side, Avg Price, Time in Force and Post Only are Checked here,
            // making 13. The widths that change are Position Side 68, Curr (Base) 81, Curr (Quote)
            // 88 and Qty (Exch) Unit 100.
            string json_dgvOrders_extended = @"{
      'GridViewName': 'dgvOrders',
      'ColumnSettings': [
        {
          'ColumnName': 'Column3',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 102,
          'Checked': true,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column7',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn165',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 150,
          'Checked': true,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column13',
          'ColumnIndex': 3,
          'DisplayIndex': 3,
          'Width': 184,
          'Checked': true,
          'ColumnHeaderText': 'Symbol (Exch)',
          'ToolTip': 'The actual symbol of the instrument as it is reported by the exchange',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column4',
          'ColumnIndex': 6,
          'DisplayIndex': 4,
          'Width': 55,
          'Checked': true,
          'ColumnHeaderText': 'Kind',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PositionSide',
          'ColumnIndex': 20,
          'DisplayIndex': 5,
          'Width': 68,
          'Checked': true,
          'ColumnHeaderText': 'Position Side',
          'ToolTip': 'Long / Short / Net',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column1',
          'ColumnIndex': 5,
          'DisplayIndex': 6,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'BuySell',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn171',
          'ColumnIndex': 4,
          'DisplayIndex': 7,
          'Width': 82,
          'Checked': true,
          'ColumnHeaderText': 'OrderSide',
          'ToolTip': 'The order side: Buy or Sell',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column10',
          'ColumnIndex': 11,
          'DisplayIndex': 8,
          'Width': 81,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Base)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column8',
          'ColumnIndex': 10,
          'DisplayIndex': 9,
          'Width': 88,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Quote)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column15',
          'ColumnIndex': 8,
          'DisplayIndex': 10,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'Qty (Exch)',
          'ToolTip': 'Quantity as reported by the Exchange',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column43',
          'ColumnIndex': 9,
          'DisplayIndex': 11,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Exch) Unit',
          'ToolTip': 'This is the unit in which the Qty (Exch) is measured. It can be a Contract or Currency (e.g. BTC)',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 13,
          'DisplayIndex': 12,
          'Width': 91,
          'Checked': true,
          'ColumnHeaderText': 'Price',
          'ToolTip': 'Limit Price',
          'ColumnFormat': 'g',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column2',
          'ColumnIndex': 14,
          'DisplayIndex': 13,
          'Width': 102,
          'Checked': true,
          'ColumnHeaderText': 'Filled Quantity',
          'ToolTip': 'Quantity filled so far',
          'ColumnFormat': 'G',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column6',
          'ColumnIndex': 15,
          'DisplayIndex': 14,
          'Width': 94,
          'Checked': true,
          'ColumnHeaderText': 'Avg Price',
          'ToolTip': 'The average entry price so far',
          'ColumnFormat': 'N2',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'OrderType',
          'ColumnIndex': 16,
          'DisplayIndex': 15,
          'Width': 65,
          'Checked': false,
          'ColumnHeaderText': 'Order Type',
          'ToolTip': 'Market Order, Limit Order, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn172',
          'ColumnIndex': 18,
          'DisplayIndex': 16,
          'Width': 101,
          'Checked': true,
          'ColumnHeaderText': 'Time in Force',
          'ToolTip': 'GTC, FOK, IOC, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PostOnly',
          'ColumnIndex': 19,
          'DisplayIndex': 17,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'Post Only',
          'ToolTip': 'True / False',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column5',
          'ColumnIndex': 17,
          'DisplayIndex': 18,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Order State',
          'ToolTip': 'Received, PartFilled, Filled, Cancelled, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column45',
          'ColumnIndex': 21,
          'DisplayIndex': 19,
          'Width': 80,
          'Checked': false,
          'ColumnHeaderText': 'T-Stamp',
          'ToolTip': '',
          'ColumnFormat': 'HH:mm:ss.ffff',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column19',
          'ColumnIndex': 22,
          'DisplayIndex': 20,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'Id',
          'ToolTip': 'Order Id',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column9',
          'ColumnIndex': 12,
          'DisplayIndex': 21,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Kind (Exch)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column11',
          'ColumnIndex': 7,
          'DisplayIndex': 22,
          'Width': 50,
          'Checked': true,
          'ColumnHeaderText': 'Cancel',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }";


            // Recent orders layout: 23 columns, with ColumnIndex equal to DisplayIndex except for
            // Kind (7 shown at 5), OrderSide (5 at 6) and BuySell (6 at 7). Ten are Checked,
            // including Order State. Unlike the dgvOrders layouts, it has no Cancel column. Price,
            // Filled Quantity and Avg Price all use 'N2'.
            string json_dgvUCRecentOrders_default = @"{
      'GridViewName': 'dgvUCRecentOrders',
      'ColumnSettings': [
        {
          'ColumnName': 'Column3',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 120,
          'Checked': true,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column7',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn165',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 234,
          'Checked': true,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Symbol',
          'ColumnIndex': 3,
          'DisplayIndex': 3,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Symbol',
          'ToolTip': 'A generalised symbol in Sandwhich that has consistency across instruments and exchanges',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column13',
          'ColumnIndex': 4,
          'DisplayIndex': 4,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'Symbol (Exch)',
          'ToolTip': 'The symbol of the instrument as reported by the exchange',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column4',
          'ColumnIndex': 7,
          'DisplayIndex': 5,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'Kind',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn171',
          'ColumnIndex': 5,
          'DisplayIndex': 6,
          'Width': 80,
          'Checked': true,
          'ColumnHeaderText': 'OrderSide',
          'ToolTip': 'The order side: Buy, Sell, OpenLong, CloseLong, OpenShort, CloseShort',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column1',
          'ColumnIndex': 6,
          'DisplayIndex': 7,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'BuySell',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column15',
          'ColumnIndex': 8,
          'DisplayIndex': 8,
          'Width': 94,
          'Checked': true,
          'ColumnHeaderText': 'Qty (Exch)',
          'ToolTip': 'Quantity as reported by the Exchange',
          'ColumnFormat': 'g',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column43',
          'ColumnIndex': 9,
          'DisplayIndex': 9,
          'Width': 70,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Exch) Unit',
          'ToolTip': 'This is the unit in which Qty (Exch) is measured. It can be a Contract or Currency (e.g. BTC)',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column8',
          'ColumnIndex': 10,
          'DisplayIndex': 10,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Quote)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column10',
          'ColumnIndex': 11,
          'DisplayIndex': 11,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Base)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column9',
          'ColumnIndex': 12,
          'DisplayIndex': 12,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Kind (Exch)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 13,
          'DisplayIndex': 13,
          'Width': 146,
          'Checked': true,
          'ColumnHeaderText': 'Price',
          'ToolTip': 'Limit Price',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column2',
          'ColumnIndex': 14,
          'DisplayIndex': 14,
          'Width': 114,
          'Checked': true,
          'ColumnHeaderText': 'Filled Quantity',
          'ToolTip': 'Quantity filled so far',
          'ColumnFormat': 'N2',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column6',
          'ColumnIndex': 15,
          'DisplayIndex': 15,
          'Width': 131,
          'Checked': true,
          'ColumnHeaderText': 'Avg Price',
          'ToolTip': 'The average entry price so far',
          'ColumnFormat': 'N2',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'OrderType',
          'ColumnIndex': 16,
          'DisplayIndex': 16,
          'Width': 75,
          'Checked': false,
          'ColumnHeaderText': 'Order Type',
          'ToolTip': 'Market Order, Limit Order, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column5',
          'ColumnIndex': 17,
          'DisplayIndex': 17,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'Order State',
          'ToolTip': 'Received, PartFilled, Filled, Cancelled, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn172',
          'ColumnIndex': 18,
          'DisplayIndex': 18,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Time in Force',
          'ToolTip': 'GTC, FOK, IOC, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PostOnly',
          'ColumnIndex': 19,
          'DisplayIndex': 19,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Post Only',
          'ToolTip': 'True / False',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PositionSide',
          'ColumnIndex': 20,
          'DisplayIndex': 20,
          'Width': 30,
          'Checked': false,
          'ColumnHeaderText': 'Position Side',
          'ToolTip': 'Long / Short / Net',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column45',
          'ColumnIndex': 21,
          'DisplayIndex': 21,
          'Width': 80,
          'Checked': false,
          'ColumnHeaderText': 'T-Stamp',
          'ToolTip': '',
          'ColumnFormat': 'HH:mm:ss.ffff',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column19',
          'ColumnIndex': 22,
          'DisplayIndex': 22,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'Id',
          'ToolTip': 'Order Id',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }";



            // Exposure layout: seven columns, every one Checked, with ColumnIndex equal to
            // DisplayIndex from 0 to 6. The three coin-amount columns, NAV, Positions and Total,
            // use 'G'; the three USD columns use 'N2'. All six number columns have PaddingRight
            // 30. GridViewName shares the line with the opening brace, which JSON whitespace rules
            // make equivalent to the other layouts.
            string json_dgvEffectiveExposure_default = @"{'GridViewName': 'dgvEffectiveExposure',
      'ColumnSettings': [
        {
          'ColumnName': 'Group',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'Coin',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column15',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 141,
          'Checked': true,
          'ColumnHeaderText': 'NAV',
          'ToolTip': 'Effective Exposure From Coin NAV',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 142,
          'Checked': true,
          'ColumnHeaderText': 'Positions',
          'ToolTip': 'Effective Exposure From Positions',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column2',
          'ColumnIndex': 3,
          'DisplayIndex': 3,
          'Width': 142,
          'Checked': true,
          'ColumnHeaderText': 'Total',
          'ToolTip': 'Total Effective Exposure',
          'ColumnFormat': 'G',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'BalanceUC',
          'ColumnIndex': 4,
          'DisplayIndex': 4,
          'Width': 141,
          'Checked': true,
          'ColumnHeaderText': 'NAV (USD)',
          'ToolTip': 'Effective Exposure From NAV in User Currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'PositionsUC',
          'ColumnIndex': 5,
          'DisplayIndex': 5,
          'Width': 142,
          'Checked': true,
          'ColumnHeaderText': 'Positions (USD)',
          'ToolTip': 'Effective Exposure From Positions in User Currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'TotalUC',
          'ColumnIndex': 6,
          'DisplayIndex': 6,
          'Width': 143,
          'Checked': true,
          'ColumnHeaderText': 'Total (USD)',
          'ToolTip': 'Total Effective Exposure in User Currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        }
      ]
    }";


            // Positions layout for dgvPositionsDMA: 53 columns, with DisplayIndex covering 0 to
            // 52. ColumnIndex equals DisplayIndex except for Entry Price (9 shown at 8), Mark
            // Price (10 at 9), Liq Price (11 at 10) and UPnL (User) (8 at 11). Seven are Checked;
            // Exchange, Site and Account Name are not. It includes ExposureBaseCurrency and
            // ExposureQuoteCurrency, which no dgvPositions layout has, and it has no trailing
            // blank column. Many of its number columns carry an empty ColumnFormat and
            // PaddingRight 0.
            string json_dgvPositionsDMA_default = @"{
      'GridViewName': 'dgvPositionsDMA',
      'ColumnSettings': [
        {
          'ColumnName': 'Column3',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 120,
          'Checked': false,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column7',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn165',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 150,
          'Checked': false,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn169',
          'ColumnIndex': 3,
          'DisplayIndex': 3,
          'Width': 120,
          'Checked': false,
          'ColumnHeaderText': 'Symbol',
          'ToolTip': 'A generalised symbol in Sandwhich that has consistency across instruments and exchanges',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column13',
          'ColumnIndex': 4,
          'DisplayIndex': 4,
          'Width': 156,
          'Checked': true,
          'ColumnHeaderText': 'Symbol (Exch)',
          'ToolTip': 'The symbol of the instrument as reported by the exchange',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn171',
          'ColumnIndex': 5,
          'DisplayIndex': 5,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Type',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PositionSide',
          'ColumnIndex': 6,
          'DisplayIndex': 6,
          'Width': 105,
          'Checked': true,
          'ColumnHeaderText': 'Position Side',
          'ToolTip': 'Long / Short / Net',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column5',
          'ColumnIndex': 7,
          'DisplayIndex': 7,
          'Width': 200,
          'Checked': true,
          'ColumnHeaderText': 'Entry Value (User)',
          'ToolTip': 'The value of the position quantity [i.e. Qty (Exch)] in terms of the current value of the user defined currency',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 9,
          'DisplayIndex': 8,
          'Width': 128,
          'Checked': true,
          'ColumnHeaderText': 'Entry Price',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column2',
          'ColumnIndex': 10,
          'DisplayIndex': 9,
          'Width': 151,
          'Checked': true,
          'ColumnHeaderText': 'Mark Price',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column6',
          'ColumnIndex': 11,
          'DisplayIndex': 10,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'Liq Price',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn172',
          'ColumnIndex': 8,
          'DisplayIndex': 11,
          'Width': 152,
          'Checked': true,
          'ColumnHeaderText': 'UPnL (User)',
          'ToolTip': '',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column8',
          'ColumnIndex': 12,
          'DisplayIndex': 12,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'Margin',
          'ToolTip': 'Margin Mode',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column1',
          'ColumnIndex': 13,
          'DisplayIndex': 13,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Lever',
          'ToolTip': 'Leverage',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column4',
          'ColumnIndex': 14,
          'DisplayIndex': 14,
          'Width': 70,
          'Checked': false,
          'ColumnHeaderText': 'Expiry',
          'ToolTip': '',
          'ColumnFormat': 'dd-MMM-yy',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column9',
          'ColumnIndex': 15,
          'DisplayIndex': 15,
          'Width': 40,
          'Checked': false,
          'ColumnHeaderText': 'Delta',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column45',
          'ColumnIndex': 16,
          'DisplayIndex': 16,
          'Width': 80,
          'Checked': false,
          'ColumnHeaderText': 'T-Stamp',
          'ToolTip': '',
          'ColumnFormat': 'HH:mm:ss.ffff',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column10',
          'ColumnIndex': 17,
          'DisplayIndex': 17,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Base)',
          'ToolTip': 'Base Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column11',
          'ColumnIndex': 18,
          'DisplayIndex': 18,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Quote)',
          'ToolTip': 'Quote Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column12',
          'ColumnIndex': 19,
          'DisplayIndex': 19,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (User)',
          'ToolTip': 'User Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column14',
          'ColumnIndex': 20,
          'DisplayIndex': 20,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Settle)',
          'ToolTip': 'Settlement Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column43',
          'ColumnIndex': 21,
          'DisplayIndex': 21,
          'Width': 30,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Exch) Unit',
          'ToolTip': 'This is the unit in which Qty (Exch) is measured. It can be a Contract or Currency (e.g. BTC)',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column44',
          'ColumnIndex': 22,
          'DisplayIndex': 22,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Cont. Multiplier',
          'ToolTip': 'The multiplier to be applied in the case where Qty (unit) as in terms of the number of contracts',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column15',
          'ColumnIndex': 23,
          'DisplayIndex': 23,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Exch)',
          'ToolTip': 'Quantity as reported by the Exchange',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column16',
          'ColumnIndex': 24,
          'DisplayIndex': 24,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Base)',
          'ToolTip': 'Entry Quantity in Base Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column17',
          'ColumnIndex': 25,
          'DisplayIndex': 25,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Quote)',
          'ToolTip': 'Entry Quantity in Quote Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'ExposureBaseCurrency',
          'ColumnIndex': 26,
          'DisplayIndex': 26,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Exposure (Base)',
          'ToolTip': 'Effective Exposure to Base Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'ExposureQuoteCurrency',
          'ColumnIndex': 27,
          'DisplayIndex': 27,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Exposure (Quote)',
          'ToolTip': 'Effective Exposure to Quote Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column18',
          'ColumnIndex': 28,
          'DisplayIndex': 28,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Last Price',
          'ToolTip': '',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column19',
          'ColumnIndex': 29,
          'DisplayIndex': 29,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'Liq %',
          'ToolTip': 'Liquidation Percentage From Mark',
          'ColumnFormat': 'P2',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column20',
          'ColumnIndex': 30,
          'DisplayIndex': 30,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (Base)',
          'ToolTip': 'Unrealised Pnl in Base Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column21',
          'ColumnIndex': 31,
          'DisplayIndex': 31,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (Quote)',
          'ToolTip': 'Unrealised Pnl in Quote Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column40',
          'ColumnIndex': 32,
          'DisplayIndex': 32,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'UPnL (Settle)',
          'ToolTip': 'Unrealised Pnl in Settlement Currency',
          'ColumnFormat': 'N8',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column22',
          'ColumnIndex': 33,
          'DisplayIndex': 33,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (Base)',
          'ToolTip': 'Realised Pnl in Base Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column23',
          'ColumnIndex': 34,
          'DisplayIndex': 34,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (Quote)',
          'ToolTip': 'Realised Pnl in Quote Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column24',
          'ColumnIndex': 35,
          'DisplayIndex': 35,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (User)',
          'ToolTip': 'Realised Pnl in User Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column41',
          'ColumnIndex': 36,
          'DisplayIndex': 36,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'RPnL (Settle)',
          'ToolTip': 'Realised Pnl in Settlement Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column25',
          'ColumnIndex': 37,
          'DisplayIndex': 37,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (Base)',
          'ToolTip': 'Total Pnl in Base Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column26',
          'ColumnIndex': 38,
          'DisplayIndex': 38,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (Quote)',
          'ToolTip': 'Total Pnl in Quote Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column27',
          'ColumnIndex': 39,
          'DisplayIndex': 39,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (User)',
          'ToolTip': 'Total Pnl in User Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column42',
          'ColumnIndex': 40,
          'DisplayIndex': 40,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'TPnl (Settle)',
          'ToolTip': 'Total Pnl in Settlement Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column28',
          'ColumnIndex': 41,
          'DisplayIndex': 41,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (Base)',
          'ToolTip': 'Initial Margin in Base Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column29',
          'ColumnIndex': 42,
          'DisplayIndex': 42,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (Quote)',
          'ToolTip': 'Initial Margin in Quote Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column30',
          'ColumnIndex': 43,
          'DisplayIndex': 43,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (User)',
          'ToolTip': 'Initial Margin in User Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column31',
          'ColumnIndex': 44,
          'DisplayIndex': 44,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Init Margin (Settle)',
          'ToolTip': 'Initial Margin in Settlement Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column32',
          'ColumnIndex': 45,
          'DisplayIndex': 45,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (Base)',
          'ToolTip': 'Maintenance Margin in Base Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column33',
          'ColumnIndex': 46,
          'DisplayIndex': 46,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (Quote)',
          'ToolTip': 'Maintenance Margin in Quote Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column34',
          'ColumnIndex': 47,
          'DisplayIndex': 47,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (User)',
          'ToolTip': 'Maintenance Margin in User Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column35',
          'ColumnIndex': 48,
          'DisplayIndex': 48,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Maint Margin (Settle)',
          'ToolTip': 'Maintenance Margin in Settlement Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column36',
          'ColumnIndex': 49,
          'DisplayIndex': 49,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (Base)',
          'ToolTip': 'Total Margin in Base Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column37',
          'ColumnIndex': 50,
          'DisplayIndex': 50,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (Quote)',
          'ToolTip': 'Total Margin in Quote Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column38',
          'ColumnIndex': 51,
          'DisplayIndex': 51,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (User)',
          'ToolTip': 'Total Margin in User Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column39',
          'ColumnIndex': 52,
          'DisplayIndex': 52,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Total Margin (Settle)',
          'ToolTip': 'Total Margin in Settlement Currency',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }";

            // Orders layout for dgvOrdersDMA: 28 columns, with ColumnIndex and DisplayIndex each
            // covering 0 to 27 once. Seven are Checked: Symbol (Exch), OrderSide, Qty (Exch),
            // Price, Filled Quantity, Post Only and Cancel. Cancel has ColumnIndex 8 and
            // DisplayIndex 20, with PaddingRight 10, the only value other than 0 or 30 in any
            // layout here. The four Trigger columns at DisplayIndex 24 to 27 are all unchecked and
            // appear in no other layout.
            string json_dgvOrdersDMA_default = @"{
      'GridViewName': 'dgvOrdersDMA',
      'ColumnSettings': [
        {
          'ColumnName': 'Column3',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 120,
          'Checked': false,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column7',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn165',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 150,
          'Checked': false,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Symbol',
          'ColumnIndex': 3,
          'DisplayIndex': 3,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Symbol',
          'ToolTip': 'A generalised symbol in Sandwhich that has consistency across instruments and exchanges',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column13',
          'ColumnIndex': 4,
          'DisplayIndex': 4,
          'Width': 184,
          'Checked': true,
          'ColumnHeaderText': 'Symbol (Exch)',
          'ToolTip': 'The symbol of the instrument as reported by the exchange',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn171',
          'ColumnIndex': 5,
          'DisplayIndex': 5,
          'Width': 133,
          'Checked': true,
          'ColumnHeaderText': 'OrderSide',
          'ToolTip': 'The order side: Buy, Sell, OpenLong, CloseLong, OpenShort, CloseShort',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column1',
          'ColumnIndex': 6,
          'DisplayIndex': 6,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'BuySell',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column4',
          'ColumnIndex': 7,
          'DisplayIndex': 7,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Kind',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column15',
          'ColumnIndex': 9,
          'DisplayIndex': 8,
          'Width': 121,
          'Checked': true,
          'ColumnHeaderText': 'Qty (Exch)',
          'ToolTip': 'Quantity as reported by the Exchange',
          'ColumnFormat': '',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column43',
          'ColumnIndex': 10,
          'DisplayIndex': 9,
          'Width': 70,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Exch) Unit',
          'ToolTip': 'This is the unit in which Qty (Exch) is measured. It can be a Contract or Currency (e.g. BTC)',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column8',
          'ColumnIndex': 11,
          'DisplayIndex': 10,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Quote)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column10',
          'ColumnIndex': 12,
          'DisplayIndex': 11,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Base)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column9',
          'ColumnIndex': 13,
          'DisplayIndex': 12,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Kind (Exch)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 14,
          'DisplayIndex': 13,
          'Width': 151,
          'Checked': true,
          'ColumnHeaderText': 'Price',
          'ToolTip': 'Limit Price',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column2',
          'ColumnIndex': 15,
          'DisplayIndex': 14,
          'Width': 159,
          'Checked': true,
          'ColumnHeaderText': 'Filled Quantity',
          'ToolTip': 'Quantity filled so far',
          'ColumnFormat': 'N2',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PostOnly',
          'ColumnIndex': 20,
          'DisplayIndex': 15,
          'Width': 96,
          'Checked': true,
          'ColumnHeaderText': 'Post Only',
          'ToolTip': 'True / False',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column6',
          'ColumnIndex': 16,
          'DisplayIndex': 16,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Avg Price',
          'ToolTip': 'The average entry price so far',
          'ColumnFormat': 'N2',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'OrderType',
          'ColumnIndex': 17,
          'DisplayIndex': 17,
          'Width': 75,
          'Checked': false,
          'ColumnHeaderText': 'Order Type',
          'ToolTip': 'Market Order, Limit Order, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column5',
          'ColumnIndex': 18,
          'DisplayIndex': 18,
          'Width': 132,
          'Checked': false,
          'ColumnHeaderText': 'Order State',
          'ToolTip': 'Received, PartFilled, Filled, Cancelled, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn172',
          'ColumnIndex': 19,
          'DisplayIndex': 19,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Time in Force',
          'ToolTip': 'GTC, FOK, IOC, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column11',
          'ColumnIndex': 8,
          'DisplayIndex': 20,
          'Width': 100,
          'Checked': true,
          'ColumnHeaderText': 'Cancel',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 10
        },
        {
          'ColumnName': 'PositionSide',
          'ColumnIndex': 21,
          'DisplayIndex': 21,
          'Width': 30,
          'Checked': false,
          'ColumnHeaderText': 'Position Side',
          'ToolTip': 'Long / Short / Net',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column45',
          'ColumnIndex': 22,
          'DisplayIndex': 22,
          'Width': 80,
          'Checked': false,
          'ColumnHeaderText': 'T-Stamp',
          'ToolTip': '',
          'ColumnFormat': 'HH:mm:ss.ffff',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column19',
          'ColumnIndex': 23,
          'DisplayIndex': 23,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'Id',
          'ToolTip': 'Order Id',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'TriggerPrice',
          'ColumnIndex': 24,
          'DisplayIndex': 24,
          'Width': 150,
          'Checked': false,
          'ColumnHeaderText': 'Trigger Price',
          'ToolTip': 'Price at which the order will be triggered',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'TriggerReferencePrice',
          'ColumnIndex': 25,
          'DisplayIndex': 25,
          'Width': 150,
          'Checked': false,
          'ColumnHeaderText': 'Trigger Reference Price',
          'ToolTip': 'Exchange typically uses this price to decide when to trigger',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'TriggerOffsetPrice',
          'ColumnIndex': 26,
          'DisplayIndex': 26,
          'Width': 150,
          'Checked': false,
          'ColumnHeaderText': 'Trigger Offset Price',
          'ToolTip': 'Typically used for trailing stop orders',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'TriggerOffsetPercentage',
          'ColumnIndex': 27,
          'DisplayIndex': 27,
          'Width': 150,
          'Checked': false,
          'ColumnHeaderText': 'Trigger Offset Percentage',
          'ToolTip': 'Typically used for trailing stop orders',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }";

            // Recent orders layout for dgvRecentOrdersDMA: 23 columns with ColumnIndex equal to
            // DisplayIndex from 0 to 22 throughout. It has the same column names as the
            // dgvUCRecentOrders layout, but Kind, OrderSide and BuySell follow ColumnIndex order
            // here. Seven are Checked; Exchange and Account Name are not. Avg Price has
            // PaddingRight 30, where the dgvUCRecentOrders layout gives it 0.
            string json_dgvRecentOrdersDMA_default = @"{
      'GridViewName': 'dgvRecentOrdersDMA',
      'ColumnSettings': [
        {
          'ColumnName': 'Column3',
          'ColumnIndex': 0,
          'DisplayIndex': 0,
          'Width': 120,
          'Checked': false,
          'ColumnHeaderText': 'Exchange',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column7',
          'ColumnIndex': 1,
          'DisplayIndex': 1,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Site',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn165',
          'ColumnIndex': 2,
          'DisplayIndex': 2,
          'Width': 150,
          'Checked': false,
          'ColumnHeaderText': 'Account Name',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Symbol',
          'ColumnIndex': 3,
          'DisplayIndex': 3,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Symbol',
          'ToolTip': 'A generalised symbol in Sandwhich that has consistency across instruments and exchanges',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column13',
          'ColumnIndex': 4,
          'DisplayIndex': 4,
          'Width': 147,
          'Checked': true,
          'ColumnHeaderText': 'Symbol (Exch)',
          'ToolTip': 'The symbol of the instrument as reported by the exchange',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn171',
          'ColumnIndex': 5,
          'DisplayIndex': 5,
          'Width': 113,
          'Checked': true,
          'ColumnHeaderText': 'OrderSide',
          'ToolTip': 'The order side: Buy, Sell, OpenLong, CloseLong, OpenShort, CloseShort',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column1',
          'ColumnIndex': 6,
          'DisplayIndex': 6,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'BuySell',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column4',
          'ColumnIndex': 7,
          'DisplayIndex': 7,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Kind',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column15',
          'ColumnIndex': 8,
          'DisplayIndex': 8,
          'Width': 126,
          'Checked': true,
          'ColumnHeaderText': 'Qty (Exch)',
          'ToolTip': 'Quantity as reported by the Exchange',
          'ColumnFormat': '',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column43',
          'ColumnIndex': 9,
          'DisplayIndex': 9,
          'Width': 70,
          'Checked': false,
          'ColumnHeaderText': 'Qty (Exch) Unit',
          'ToolTip': 'This is the unit in which Qty (Exch) is measured. It can be a Contract or Currency (e.g. BTC)',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column8',
          'ColumnIndex': 10,
          'DisplayIndex': 10,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Quote)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column10',
          'ColumnIndex': 11,
          'DisplayIndex': 11,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Curr (Base)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column9',
          'ColumnIndex': 12,
          'DisplayIndex': 12,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Kind (Exch)',
          'ToolTip': '',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn166',
          'ColumnIndex': 13,
          'DisplayIndex': 13,
          'Width': 145,
          'Checked': true,
          'ColumnHeaderText': 'Price',
          'ToolTip': 'Limit Price',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'Column2',
          'ColumnIndex': 14,
          'DisplayIndex': 14,
          'Width': 116,
          'Checked': true,
          'ColumnHeaderText': 'Filled Quantity',
          'ToolTip': 'Quantity filled so far',
          'ColumnFormat': 'N2',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column6',
          'ColumnIndex': 15,
          'DisplayIndex': 15,
          'Width': 147,
          'Checked': true,
          'ColumnHeaderText': 'Avg Price',
          'ToolTip': 'The average entry price so far',
          'ColumnFormat': 'N2',
          'PaddingRight': 30
        },
        {
          'ColumnName': 'OrderType',
          'ColumnIndex': 16,
          'DisplayIndex': 16,
          'Width': 75,
          'Checked': false,
          'ColumnHeaderText': 'Order Type',
          'ToolTip': 'Market Order, Limit Order, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column5',
          'ColumnIndex': 17,
          'DisplayIndex': 17,
          'Width': 141,
          'Checked': true,
          'ColumnHeaderText': 'Order State',
          'ToolTip': 'Received, PartFilled, Filled, Cancelled, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'dataGridViewTextBoxColumn172',
          'ColumnIndex': 18,
          'DisplayIndex': 18,
          'Width': 100,
          'Checked': false,
          'ColumnHeaderText': 'Time in Force',
          'ToolTip': 'GTC, FOK, IOC, etc.',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PostOnly',
          'ColumnIndex': 19,
          'DisplayIndex': 19,
          'Width': 50,
          'Checked': false,
          'ColumnHeaderText': 'Post Only',
          'ToolTip': 'True / False',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'PositionSide',
          'ColumnIndex': 20,
          'DisplayIndex': 20,
          'Width': 30,
          'Checked': false,
          'ColumnHeaderText': 'Position Side',
          'ToolTip': 'Long / Short / Net',
          'ColumnFormat': '',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column45',
          'ColumnIndex': 21,
          'DisplayIndex': 21,
          'Width': 80,
          'Checked': false,
          'ColumnHeaderText': 'T-Stamp',
          'ToolTip': '',
          'ColumnFormat': 'HH:mm:ss.ffff',
          'PaddingRight': 0
        },
        {
          'ColumnName': 'Column19',
          'ColumnIndex': 22,
          'DisplayIndex': 22,
          'Width': 60,
          'Checked': false,
          'ColumnHeaderText': 'Id',
          'ToolTip': 'Order Id',
          'ColumnFormat': '',
          'PaddingRight': 0
        }
      ]
    }";

            // Each Add pairs one literal with the grid key used for filtering and the label
            // ToString returns. Replace runs on every call, so the stored Json is double-quoted
            // standard JSON built fresh each time. dgvKeyManager gets only a Minimal View, and a
            // caller asking for its Default View by label finds none.
            result.Add(new GridViewTemplate() { DataGridName = "dgvKeyManager", TemplateName = "Minimal View", Json = json_dgvKeyManager_minimal.Replace("'", "\"") });

            // The three dgvBalances layouts are added Minimal, Default, Extended, and a call
            // filtered to dgvBalances returns them in that order.
            result.Add(new GridViewTemplate() { DataGridName = "dgvBalances", TemplateName = "Minimal View", Json = json_dgvBalances_minimal.Replace("'", "\"") });
            // The Default View for dgvBalances uses the 16-column literal, the only balances
            // layout with BaseCurrency_UPnl and BaseCurrency_NAV.
            result.Add(new GridViewTemplate() { DataGridName = "dgvBalances", TemplateName = "Default View", Json = json_dgvBalances_default.Replace("'", "\"") });
            // The Extended View is the last dgvBalances entry, so it is the third item of a list
            // filtered to that grid.
            result.Add(new GridViewTemplate() { DataGridName = "dgvBalances", TemplateName = "Extended View", Json = json_dgvBalances_extended.Replace("'", "\"") });

            // The three dgvPositions layouts follow the same Minimal, Default, Extended order as
            // the balances layouts; all three share the same 52 column names.
            result.Add(new GridViewTemplate() { DataGridName = "dgvPositions", TemplateName = "Minimal View", Json = json_dgvPositions_minimal.Replace("'", "\"") });
            // The Default View for dgvPositions is the second of its three entries, between the
            // minimal and extended ones.
            result.Add(new GridViewTemplate() { DataGridName = "dgvPositions", TemplateName = "Default View", Json = json_dgvPositions_default.Replace("'", "\"") });
            // The Extended View closes the dgvPositions group, after which the orders grid starts.
            result.Add(new GridViewTemplate() { DataGridName = "dgvPositions", TemplateName = "Extended View", Json = json_dgvPositions_extended.Replace("'", "\"") });

            // dgvOrders has no Minimal View, so a list filtered to it holds two entries, Default
            // then Extended.
            result.Add(new GridViewTemplate() { DataGridName = "dgvOrders", TemplateName = "Default View", Json = json_dgvOrders_default.Replace("'", "\"") });

            // The Extended View for dgvOrders keeps the column order of the default layout and
            // only changes Checked flags and widths.
            result.Add(new GridViewTemplate() { DataGridName = "dgvOrders", TemplateName = "Extended View", Json = json_dgvOrders_extended.Replace("'", "\"") });

            // dgvUCRecentOrders and every grid added after it get a single Default View, so
            // filtering to any of them returns a one-item list.
            result.Add(new GridViewTemplate() { DataGridName = "dgvUCRecentOrders", TemplateName = "Default View", Json = json_dgvUCRecentOrders_default.Replace("'", "\"") });

            // The exposure grid's single layout has every column Checked.
            result.Add(new GridViewTemplate() { DataGridName = "dgvEffectiveExposure", TemplateName = "Default View", Json = json_dgvEffectiveExposure_default.Replace("'", "\"") });

            // The dgvPositionsDMA key is a separate string from dgvPositions, so ordinal equality
            // keeps the two grids' templates apart when filtering.
            result.Add(new GridViewTemplate() { DataGridName = "dgvPositionsDMA", TemplateName = "Default View", Json = json_dgvPositionsDMA_default.Replace("'", "\"") });

            // dgvOrdersDMA is likewise distinct from dgvOrders and receives only its own layout.
            result.Add(new GridViewTemplate() { DataGridName = "dgvOrdersDMA", TemplateName = "Default View", Json = json_dgvOrdersDMA_default.Replace("'", "\"") });

            // The last Add; dgvRecentOrdersDMA is distinct from dgvUCRecentOrders even though the
            // two layouts share column names.
            result.Add(new GridViewTemplate() { DataGridName = "dgvRecentOrdersDMA", TemplateName = "Default View", Json = json_dgvRecentOrdersDMA_default.Replace("'", "\"") });

            // Null and empty both mean no filter and return all 14 templates. A name made only of
            // spaces is not empty, so it does filter and matches nothing here.
            if (!string.IsNullOrEmpty(gridViewName))
            {
                // Where keeps the insertion order, and ToList makes a new list that replaces the
                // full one. String == is ordinal and case-sensitive, so the name is neither
                // trimmed nor case-folded before comparison.
                result = result.Where(x => x.DataGridName == gridViewName).ToList();
            }

            // The result is never null: at worst an empty list when no DataGridName matches the
            // requested name.
            return result;
        }
    }
}
