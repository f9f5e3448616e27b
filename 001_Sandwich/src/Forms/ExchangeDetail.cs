/*
 * Describes how one exchange's API credentials are entered and what can be fetched about them. It
 * holds labels for the private key, the public key and the key name, an optional third entry with
 * its label, and flags for which key details the server can supply. Only the constructor sets the
 * values. It takes all of them from its arguments except HasTestNet, looked up in
 * EngineStatics.ExchangesWithTestNets, and the 16x16 image, loaded from ImageUtils.
 */
using Newtonsoft.Json;
using MITEVEX.WebService.Models;
using System;
using System.Linq;
using MITEVEX.Engine.Settings;
using Sandwich.Theming;
using System.Drawing;

namespace Sandwich.Forms
{
    public class ExchangeDetail
    {
        public ExchangeName Name { get; private set; }
        public bool HasTestNet { get; private set; }
        public string PrivateKeyName { get; private set; }
        public string PublicKeyName { get; private set; }
        public Image Image16x16 { get; private set; }
        public string KeyNameText { get; private set; }
        public bool ThirdEntryEnabled { get; private set; }
        public string ThirdEntryText { get; private set; }
        public bool CanGetEmailFromServer { get; private set; }
        public bool CanGetPermissionsFromServer { get; private set; }
        public bool CanGetKeyNameFromServer { get; private set; }
        public bool CanGetCreatedFromServer { get; private set; }
        public bool CanGetExpiryFromServer { get; private set; }
        /// <summary>
        /// The arguments are positional. The five trailing booleans map in order to email,
        /// permissions, key name, created date and expiry, and the Statics table depends on that
        /// order.
        /// </summary>
        public ExchangeDetail(ExchangeName name, string privateKeyName, string publicKeyName, string keyNameText, bool thirdEntryEnabled, string thirdEntryText, bool email, bool permissions, bool keyName, bool created, bool expiry)
        {
            Name = name;
            HasTestNet = EngineStatics.ExchangesWithTestNets.Contains(Name);
            PrivateKeyName = privateKeyName;
            PublicKeyName = publicKeyName;
            KeyNameText = keyNameText;
            Image16x16 = ImageUtils.GetExchangeImage(name);
            ThirdEntryEnabled = thirdEntryEnabled;
            ThirdEntryText = thirdEntryText;
            CanGetEmailFromServer = email;
            CanGetPermissionsFromServer = permissions;
            CanGetKeyNameFromServer = keyName;
            CanGetCreatedFromServer = created;
            CanGetExpiryFromServer = expiry;
        }

        /// <summary>
        /// Shows the exchange enum name, so lists and combo boxes display the exchange by name.
        /// </summary>
        public override string ToString()
        {
            return $"{Name}";
        }
    }
}
