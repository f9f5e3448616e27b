/*
 * Describes one stored exchange API key: it adds display fields, notes, a tag and an enabled flag
 * to the full DTO, and produces smaller DTO copies for callers. UniqueId is computed on first read
 * as a SHA-256 hex string and cached in a field, which later reads, copies and equality all reuse.
 * Text output, hashing and equality follow the record pattern and extend the base record's members
 * with the fields declared here.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;
using System.Drawing;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Credentials;

public record ApiKey : ApiKeyFullDTO
{
    /// <summary>
    /// Cache for UniqueId; null means "not computed yet", so setting UniqueId to null makes the
    /// next read compute it again.
    /// </summary>
    private string _uniqueId;

    /// <summary>
    /// Making the contract ApiKey means record equality never treats an ApiKey as equal to a plain
    /// ApiKeyFullDTO, even when every shared value matches.
    /// </summary>
    protected override Type EqualityContract => typeof(ApiKey);

    /// <summary>
    /// Returns the uppercase hex of SHA-256, 64 characters. When Id is empty, the input is
    /// ExchangeName, Site and AccountName joined with no separator, so different splits of the same
    /// characters hash alike.
    /// </summary>
    private string GetUniqueId()
    {
        var id = Id;

        if (string.IsNullOrEmpty(Id))
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(this.ExchangeName.ToString() + this.Site.ToString() + this.AccountName)));

        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(id)));

    }

    [JsonIgnore]
    public override string UniqueId
    {
        // The first read fixes the value. A later change to Id or AccountName does not alter an
        // already cached UniqueId.
        get
        {
            if (_uniqueId == null)
                _uniqueId = GetUniqueId();

            return _uniqueId;
        }
        set
        {
            _uniqueId = value;
        }
    }

    public Color BorderColor { get; set; }
    public string Note1 { get; set; }
    public string Note2 { get; set; }

    /// <summary>
    /// The setter is private, so callers fill this dictionary in place rather than replacing it.
    /// </summary>
    public Dictionary<string, string> AdditionalInformation { get; private set; } = new Dictionary<string, string>();

    public object Tag { get; set; }

    public string CustomBalances { get; set; }

    public bool Enabled { get; set; }

    public ApiKey()
    {
    }

    /// <summary>
    /// A deep copy made by serializing and deserializing, unlike a `with` copy, which shares the
    /// AdditionalInformation dictionary and the Tag object with the source.
    /// </summary>
    public ApiKey Cloned()
    {
        return Core.Utilities.SWSerializer.Deserialize<ApiKey>(Core.Utilities.SWSerializer.Serialize(this));
    }

    /// <summary>
    /// The smallest projection: identity and description only, with no credential fields.
    /// </summary>
    public ApiKeyDTO GetApiKeyDTO()
    {
        return new ApiKeyDTO()
        {
            ExchangeName = this.ExchangeName,
            Site = this.Site,
            AccountName = this.AccountName,
            UniqueId = this.UniqueId,
            Description = this.Description,
        };
    }

    /// <summary>
    /// Groups is copied into a new list, or an empty one when null, so the DTO never shares a list
    /// with this key. Id, Secret, ThirdEntry and GUID are left out.
    /// </summary>
    public ApiKeyExcludingPublicAndSecret GetApiKeyExclusingPublicAndSecretDTO()
    {
        return new ApiKeyExcludingPublicAndSecret()
        {
            ExchangeName = this.ExchangeName,
            Site = this.Site,
            AccountName = this.AccountName,
            UniqueId = this.UniqueId,
            Description = this.Description,
            Created = this.Created,
            Email = this.Email,
            Expiry = this.Expiry,
            Groups = this.Groups?.ToList() ?? new List<string>(),
            LastLoaded = this.LastLoaded,
            Name = this.Name,
            Permissions = this.Permissions,
            UserID = this.UserID,
            Valid = this.Valid,
            ValidationError = this.ValidationError,
        };
    }

    /// <summary>
    /// The only projection that carries Id, Secret, ThirdEntry and GUID.
    /// </summary>
    public ApiKeyFullDTO GetFullDTO()
    {
        return new ApiKeyFullDTO()
        {
            ExchangeName = this.ExchangeName,
            Site = this.Site,
            AccountName = this.AccountName,
            UniqueId = this.UniqueId,
            Description = this.Description,
            Created = this.Created,
            Email = this.Email,
            Expiry = this.Expiry,
            Groups = this.Groups.ToList(),
            LastLoaded = this.LastLoaded,
            Name = this.Name,
            Permissions = this.Permissions,
            UserID = this.UserID,
            Valid = this.Valid,
            ValidationError = this.ValidationError,
            GUID = this.GUID,
            Id = this.Id,
            Secret = this.Secret,
            ThirdEntry = this.ThirdEntry
        };
    }

    public string GetAPIKeyUniqueIdSubString()
    {
        // Short label for display, e.g. UniqueId "3FA2C9…" gives "3FA2C9...".
        return UniqueId.Substring(0, 6) + "...";
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("ApiKey");
        stringBuilder.Append(" { ");
        // PrintMembers here always returns true, so a space always comes before the closing brace.
        if (PrintMembers(stringBuilder))
        {
            stringBuilder.Append(' ');
        }

        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder)
    {
        // A comma is added only when the base record wrote members of its own.
        if (base.PrintMembers(builder))
        {
            builder.Append(", ");
        }

        builder.Append("BorderColor = ");
        builder.Append(BorderColor.ToString());
        builder.Append(", Note1 = ");
        builder.Append((object)Note1);
        builder.Append(", Note2 = ");
        builder.Append((object)Note2);
        builder.Append(", AdditionalInformation = ");
        // StringBuilder.Append(object) calls ToString, so a dictionary prints as its type name,
        // not its entries.
        builder.Append(AdditionalInformation);
        builder.Append(", Tag = ");
        builder.Append(Tag);
        builder.Append(", CustomBalances = ");
        builder.Append((object)CustomBalances);
        builder.Append(", Enabled = ");
        builder.Append(Enabled.ToString());
        return true;
    }

    public override int GetHashCode()
    {
        // Folds the base hash with each member declared here by repeated multiply-and-add. Reading
        // UniqueId here triggers its lazy computation.
        return ((((((((base.GetHashCode() * -1521134295 + EqualityComparer<string>.Default.GetHashCode(UniqueId)) * -1521134295 + EqualityComparer<Color>.Default.GetHashCode(BorderColor)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Note1)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Note2)) * -1521134295 + EqualityComparer<Dictionary<string, string>>.Default.GetHashCode(AdditionalInformation)) * -1521134295 + EqualityComparer<object>.Default.GetHashCode(Tag)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CustomBalances)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(Enabled));
    }

    public virtual bool Equals(ApiKey other)
    {
        // The base Equals checks EqualityContract and the inherited members, and it returns false
        // for null. The dictionary is compared by reference, and Tag is compared with
        // object.Equals.
        return (object)this == other || (base.Equals(other) && EqualityComparer<string>.Default.Equals(UniqueId, other.UniqueId) && EqualityComparer<Color>.Default.Equals(BorderColor, other.BorderColor) && EqualityComparer<string>.Default.Equals(Note1, other.Note1) && EqualityComparer<string>.Default.Equals(Note2, other.Note2) && EqualityComparer<Dictionary<string, string>>.Default.Equals(AdditionalInformation, other.AdditionalInformation) && EqualityComparer<object>.Default.Equals(Tag, other.Tag) && EqualityComparer<string>.Default.Equals(CustomBalances, other.CustomBalances) && EqualityComparer<bool>.Default.Equals(Enabled, other.Enabled));
    }

    /// <summary>
    /// Used by `with` expressions. The cached UniqueId is copied, so the copy keeps the source's
    /// value even if Id is changed during the `with`.
    /// </summary>
    protected ApiKey(ApiKey original)
        : base(original)
    {
        _uniqueId = original._uniqueId;
        BorderColor = original.BorderColor;
        Note1 = original.Note1;
        Note2 = original.Note2;
        AdditionalInformation = original.AdditionalInformation;
        Tag = original.Tag;
        CustomBalances = original.CustomBalances;
        Enabled = original.Enabled;
    }
}
