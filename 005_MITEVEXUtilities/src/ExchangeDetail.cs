/*
 * Holds a fixed description of one exchange: the names and labels for the API key fields it asks
 * for, and flags for which key details can be fetched from its server. Every value is set once in
 * the constructor and never changed afterwards. HasTestNet is the only value the class works out
 * for itself.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Utilities
{
    public class ExchangeDetail
    {
        public ExchangeName Name { get; private set; }
        public bool HasTestNet { get; private set; }

        public string? KeyNameText { get; private set; }
        public string? PublicKeyName { get; private set; }
        public bool UsesPrivateKey { get; private set; }
        public string? PrivateKeyName { get; private set; }
        public bool UsesThirdEntry { get; private set; }
        public string? ThirdEntryText { get; private set; }

        public bool CanGetEmailFromServer { get; private set; }
        public bool CanGetPermissionsFromServer { get; private set; }
        public bool CanGetKeyNameFromServer { get; private set; }
        public bool CanGetCreatedFromServer { get; private set; }
        public bool CanGetExpiryFromServer { get; private set; }
        /// <summary>
        /// The five booleans at the end fill the CanGet…FromServer flags in the same order. The key
        /// names are passed private key first and public key second, which is not the order of the
        /// properties.
        /// </summary>
        public ExchangeDetail(ExchangeName name, string? privateKeyName, string? publicKeyName, string? keyNameText, bool usesPrivateKey, bool usesThirdEntry, string? thirdEntryText, bool email, bool permissions, bool keyName, bool created, bool expiry)
        {
            Name = name;
            // This is fixed at construction by checking whether the name is in
            // ExchangeUtils.ExchangesWithTestNets.
            HasTestNet = ExchangeUtils.ExchangesWithTestNets.Contains(Name);
            KeyNameText = keyNameText;
            PublicKeyName = publicKeyName;
            UsesPrivateKey = usesPrivateKey;
            PrivateKeyName = privateKeyName;
            UsesThirdEntry = usesThirdEntry;
            ThirdEntryText = thirdEntryText;
            CanGetEmailFromServer = email;
            CanGetPermissionsFromServer = permissions;
            CanGetKeyNameFromServer = keyName;
            CanGetCreatedFromServer = created;
            CanGetExpiryFromServer = expiry;
        }

        public override string ToString()
        {
            return $"{Name}";
        }


    }
}
