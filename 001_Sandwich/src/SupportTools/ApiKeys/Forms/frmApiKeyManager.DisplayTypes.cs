/*
 * Nested row and state types that the API key manager form binds to its lists and grid. Recent
 * file rows and import rows are simple holders, and an import row reads its exchange, site and
 * account from the wrapped ApiKey each time they are read. Display_ApiKeyDetail is itself an
 * ApiKey: Update copies another key into it through reflection and raises PropertyChanged for each
 * value that differs, so a bound grid refreshes just those cells. The same record also carries
 * group-header state and a list of the child rows under that header.
 */
using System.ComponentModel;
using System.Data;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using static MITEVEX.Core.Utilities.Extensions;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.DTO.Private;
using static Sandwich.Theming.ThemeColors;
using static Sandwich.Theming.ThemeManager;

namespace Sandwich.SupportTools.ApiKeys.Forms;

public partial class frmApiKeyManager : Form
{
    public class Display_RecentFilePaths
    {
        public string FileName { get; set; } = default!;
        public string FilePath { get; set; } = default!;
        public DateTime DateModified { get; set; }

        /// <summary>
        /// Two-line text for a list item, e.g. FileName "keys.dat" and FilePath "D:\keys.dat" give
        /// "keys.dat " then "D:\keys.dat" on the next line.
        /// </summary>
        public string Combined
        {
            get
            {
                return $"{this.FileName} {Environment.NewLine}{this.FilePath}";
            }
        }
    }

    public class Display_ImportKey
    {
        public Display_ImportKey(ApiKey key)
        {
            this.Key = key;
        }

        public ApiKey Key { get; set; } = null!;
        public string ExchangeName => this.Key.ExchangeName.ToString();
        public string Site => this.Key.Site.ToString();
        public string AccountName => this.Key.AccountName;
        public bool Exist { get; set; }
        /// <summary>
        /// Starts true, so each key offered for import is selected until the user clears it.
        /// </summary>
        public bool Selected { get; set; } = true;
    }

    public record Display_ApiKeyDetail : ApiKey, INotifyPropertyChanged
    {
        /// <summary>
        /// Read once for the type, and taken from ApiKey rather than this record, so Update copies
        /// only ApiKey's instance members, public and non-public. The display-only fields below are
        /// left as they are.
        /// </summary>
        private static PropertyInfo[] properties = typeof(ApiKey).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Matches on UniqueId alone, so a row still matches a newer copy of its key whose other
        /// fields have changed.
        /// </summary>
        public bool Contains(ApiKey key)
        {
            return UniqueId == key.UniqueId;
        }

        public override string ToString()
        {
            return $"{this.ExchangeName} - {this.Site} - {this.AccountName}";
        }

        /// <summary>
        /// A property is written only when the two values differ. The check calls Equals from
        /// whichever side is non-null, so null to "x" or "x" to null counts as a change, and two
        /// nulls do not. A List does not override Equals, so a new list with the same items still
        /// counts as changed. Groups and Tags also raise GroupsList, because it is computed and has
        /// no setter to raise its own event.
        /// </summary>
        public void Update(ApiKey key)
        {
            foreach (var property in properties)
            {
                if (property.CanWrite)
                {
                    var value = property.GetValue(key);
                    var existing = property.GetValue(this);

                    if ((value != null && (value.Equals(existing) == false)) || (existing != null && existing.Equals(value) == false))
                    {
                        property.SetValue(this, value);
                        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property.Name));

                        if (property.Name == "Groups" || property.Name == "Tags")
                        {
                            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.GroupsList)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The key's groups, comma separated, as the grid shows them.
        /// </summary>
        public string GroupsList => string.Join(", ", Groups ?? new List<string>());

        /// <summary>
        /// A null key is skipped, leaving every ApiKey member at its default. Update raises events
        /// here as well, but no handler can be attached yet.
        /// </summary>
        public Display_ApiKeyDetail(ApiKey key)
        {
            if (key != null)
            {
                this.Update(key);
            }
        }

        private bool isGroup;

        public bool IsGroup
        {
            get { return this.isGroup; }
            set { this.isGroup = value; }
        }

        private string? groupName;

        public string? GroupName
        {
            get { return this.groupName; }
            set { this.groupName = value; }
        }

        /// <summary>
        /// Group header rows start collapsed.
        /// </summary>
        private bool groupIsCollapsed = true;

        public bool GroupIsCollapsed
        {
            get { return this.groupIsCollapsed; }
            set { this.groupIsCollapsed = value; }
        }

        private bool collapseGlyphHover;

        public bool CollapseGlyphHover
        {
            get { return this.collapseGlyphHover; }
            set { this.collapseGlyphHover = value; }
        }

        /// <summary>
        /// Child rows of a group header. AddKey does not check for duplicates, and GetGroupedKeys
        /// returns a copy, so callers cannot change this list through it.
        /// </summary>
        private List<Display_ApiKeyDetail> _group = [];

        public void AddKey(Display_ApiKeyDetail key)
        {
            this._group.Add(key);
        }

        public void RemoveBal(Display_ApiKeyDetail key)
        {
            if (this._group.Contains(key))
            {
                this._group.Remove(key);
            }
        }

        public List<Display_ApiKeyDetail> GetGroupedKeys()
        {
            return this._group.ToList();
        }
    }

    /// <summary>
    /// Password is 0, and Error, Empty and None follow as 1, 2 and 3.
    /// </summary>
    public enum FileMessageType
    {
        Password = 0,
        Error,
        Empty,
        None
    }
}
