/*
 * Wraps API keys from the key file as grid rows and keeps that set in step with the key file and
 * the accounts. DOM_ApiKeys is a lazily created singleton that subscribes to account and key-file
 * change events. Each event enqueues a value into a buffer whose callback, UpdateApiKeys, rebuilds
 * the map of display keys. For keys already shown, DisplayApiKey.Update copies changed fields and
 * records their names, which UpdateApiKeys snapshots before publishing the list.
 * AggregateValuesForSingleProperty merges one property across several selected rows into the
 * single value shown for them.
 */
namespace Sandwich.SupportTools.ApiKeys.Controls {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Sandwich.CustomControls.AdvancedDataGridView;
    using MITEVEX.Engine.Credentials;
    using MITEVEX.Engine.Exchanges;
    using MITEVEX.WebService.Models;
    using MITEVEX.Engine.Logging;
    using System.Reflection;

    public partial class DisplayApiKey : ApiKey, IAggregator<DisplayApiKey>, IDisplayObject<ApiKey>, IDisplayObject
    {
        /// <summary>
        /// Set only by Update, and only when at least one property actually changed.
        /// </summary>
        public DateTime UpdateDateTime { get; private set; }

        /// <summary>
        /// Cleared at the start of every Update and refilled with the names of the properties that
        /// changed, with "UpdateDateTime" appended last when the list is not empty.
        /// </summary>
        public List<string> LastUpdatedProperties { get; }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IDisplayObject
        /// reference.
        /// </summary>
        Guid IDisplayObject.ID { get; }

        /// <summary>
        /// Set by UpdateApiKeys from the account whose ApiKeyUniqueId matches this key, or to the
        /// default status when no account matches.
        /// </summary>
        public SandwichManager_Account_Status AccountStatus { get; set; }

        /// <summary>
        /// Overwritten with the incoming Groups whenever Update sees a change in Groups, so
        /// GroupString follows it.
        /// </summary>
        public List<string> DisplayGroups { get; set; }

        public string GroupString
        {
            // A null DisplayGroups gives an empty string. For example, groups "A" and
            // "B" give "A|B".
            get { return string.Join('|', DisplayGroups ?? new List<string>()); }
        }

        public string Edit { get; set; }

        /// <summary>
        /// Valid is handled first because its type is bool?, which fails the typeof(bool) test
        /// below. For string, bool and enum properties, a single shared value is written onto this
        /// object (when writable) and returned. Mixed values clear the property and return null.
        /// Any other property type returns null and leaves this object untouched.
        /// </summary>
        public object AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayApiKey> values)
        {
            if (property.Name == "Valid")
            {
                // Boxed values are cast back to bool? so that Distinct compares true, false and
                // null by value.
                List<bool?> validValues = values.Select(x => property.GetValue(x)).Cast<bool?>().Distinct().ToList();
                if (validValues.Count == 1)
                {
                    Valid = validValues.Single();
                }
                else
                {
                    // Mixed input such as true and null gives two distinct values and so shows as
                    // false, not null.
                    Valid = false;
                }
                return Valid;
            }

            if (property.PropertyType == typeof(string) || property.PropertyType == typeof(bool) || property.PropertyType.IsEnum)
            {
                // Distinct uses object equality, so boxed strings and enums with the same value
                // collapse into one entry.
                List<object> distinctValues = values.Select(x => property.GetValue(x)).Distinct().ToList();
                if (distinctValues.Count == 1)
                {
                    if (property.CanWrite)
                    {
                        property.SetValue(this, distinctValues.Single());
                    }
                    return distinctValues.Single();
                }
                // With, for example, names "A" and "B" selected, the property is set to null so
                // the grid shows no single value.
                if (property.CanWrite)
                {
                    property.SetValue(this, null);
                }
            }
            return null;
        }

        /// <summary>
        /// Two keys count as the same only when both GUID and Id match.
        /// </summary>
        public bool Contains(ApiKey sw_object)
        {
            return GUID == sw_object.GUID && Id == sw_object.Id;
        }

        /// <summary>
        /// Most fields are copied only when the incoming value is non-null and differs, so a null
        /// in the source never erases a shown value. Site, ExchangeName, BorderColor, Enabled,
        /// UserID and LastLoaded have no null check and are copied whenever they differ.
        /// </summary>
        public void Update(ApiKey s)
        {
            LastUpdatedProperties.Clear();
            if (s.GUID != null && GUID != s.GUID)
            {
                GUID = s.GUID;
                LastUpdatedProperties.Add("GUID");
            }
            if (s.Id != null && Id != s.Id)
            {
                Id = s.Id;
                LastUpdatedProperties.Add("Id");
            }
            if (s.Secret != null && Secret != s.Secret)
            {
                Secret = s.Secret;
                LastUpdatedProperties.Add("Secret");
            }
            if (s.ThirdEntry != null && ThirdEntry != s.ThirdEntry)
            {
                ThirdEntry = s.ThirdEntry;
                LastUpdatedProperties.Add("ThirdEntry");
            }
            if (Site != s.Site)
            {
                Site = s.Site;
                LastUpdatedProperties.Add("Site");
            }
            if (s.AccountName != null && AccountName != s.AccountName)
            {
                AccountName = s.AccountName;
                LastUpdatedProperties.Add("AccountName");
            }
            if (s.Description != null && Description != s.Description)
            {
                Description = s.Description;
                LastUpdatedProperties.Add("Description");
            }
            if (ExchangeName != s.ExchangeName)
            {
                ExchangeName = s.ExchangeName;
                LastUpdatedProperties.Add("ExchangeName");
            }
            if (BorderColor != s.BorderColor)
            {
                BorderColor = s.BorderColor;
                LastUpdatedProperties.Add("BorderColor");
            }
            if (s.Note1 != null && Note1 != s.Note1)
            {
                Note1 = s.Note1;
                LastUpdatedProperties.Add("Note1");
            }
            if (s.Note2 != null && Note2 != s.Note2)
            {
                Note2 = s.Note2;
                LastUpdatedProperties.Add("Note2");
            }
            if (s.ValidationError != null && ValidationError != s.ValidationError)
            {
                ValidationError = s.ValidationError;
                LastUpdatedProperties.Add("ValidationError");
            }
            // Entries are compared in enumeration order and then copied one by one into the
            // existing collection, so this object keeps its own AdditionalInformation instance.
            if (s.AdditionalInformation != null && !AdditionalInformation.SequenceEqual(s.AdditionalInformation))
            {
                AdditionalInformation.Clear();
                foreach (KeyValuePair<string, string> pair in s.AdditionalInformation)
                {
                    AdditionalInformation[pair.Key] = pair.Value;
                }
                LastUpdatedProperties.Add("AdditionalInformation");
            }
            if (s.Groups != null && Groups != s.Groups)
            {
                Groups = s.Groups;
                // DisplayGroups is kept in step here because GroupString reads it, not Groups.
                DisplayGroups = s.Groups;
                LastUpdatedProperties.Add("Groups");
            }
            if (s.Valid.HasValue && Valid != s.Valid)
            {
                Valid = s.Valid;
                LastUpdatedProperties.Add("Valid");
            }
            if (s.Name != null && Name != s.Name)
            {
                Name = s.Name;
                LastUpdatedProperties.Add("Name");
            }
            if (s.Permissions != null && Permissions != s.Permissions)
            {
                Permissions = s.Permissions;
                LastUpdatedProperties.Add("Permissions");
            }
            if (Enabled != s.Enabled)
            {
                Enabled = s.Enabled;
                LastUpdatedProperties.Add("Enabled");
            }
            if (UserID != s.UserID)
            {
                UserID = s.UserID;
                LastUpdatedProperties.Add("UserID");
            }
            if (s.Email != null && Email != s.Email)
            {
                Email = s.Email;
                LastUpdatedProperties.Add("Email");
            }
            if (s.Created.HasValue && Created != s.Created)
            {
                Created = s.Created;
                LastUpdatedProperties.Add("Created");
            }
            if (s.Expiry.HasValue && Expiry != s.Expiry)
            {
                Expiry = s.Expiry;
                LastUpdatedProperties.Add("Expiry");
            }
            if (LastLoaded != s.LastLoaded)
            {
                LastLoaded = s.LastLoaded;
                LastUpdatedProperties.Add("LastLoaded");
            }
            // Compared by reference, so an equal but different Tag object still counts as a
            // change.
            if (s.Tag != null && !ReferenceEquals(Tag, s.Tag))
            {
                Tag = s.Tag;
                LastUpdatedProperties.Add("Tag");
            }
            if (s.CustomBalances != null && CustomBalances != s.CustomBalances)
            {
                CustomBalances = s.CustomBalances;
                LastUpdatedProperties.Add("CustomBalances");
            }
            // An Update with an identical key leaves the list empty and UpdateDateTime unchanged.
            if (LastUpdatedProperties.Count > 0)
            {
                UpdateDateTime = DateTime.Now;
                LastUpdatedProperties.Add("UpdateDateTime");
            }
        }

        /// <summary>
        /// For example, exchange X, site S and account A give "X - S - A".
        /// </summary>
        public override string ToString()
        {
            return $"{ExchangeName} - {Site} - {AccountName}";
        }
    }

    /// <summary>
    /// Singleton manager that owns the display rows for all API keys and rebuilds them whenever
    /// accounts or the key file change.
    /// </summary>
    public class DOM_ApiKeys : DisplayObjectManager<ApiKey, DisplayApiKey>
    {
        private SWBuffer<bool> _domBuffer;
        private static DOM_ApiKeys _instance;
        /// <summary>
        /// Count 1 lets only one thread at a time check and create the instance, so two callers
        /// cannot each build one.
        /// </summary>
        private static SemaphoreSlim _creationSemaphore = new SemaphoreSlim(1);

        public static DOM_ApiKeys Instance
        {
            get
            {
                // The semaphore is taken on every read, even after the instance exists.
                _creationSemaphore.Wait();
                try
                {
                    if (_instance == null)
                    {
                        _instance = new DOM_ApiKeys();
                    }
                    return _instance;
                }
                catch (Exception)
                {
                    // If construction throws, the caller gets null and _instance stays null, so
                    // the next read tries again.
                    return null;
                }
                finally
                {
                    _creationSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Keyed by ApiKey.Id. It is read and changed only inside UpdateApiKeys.
        /// </summary>
        private Dictionary<string, DisplayApiKey> _displayApiKeys = new Dictionary<string, DisplayApiKey>();

        private DOM_ApiKeys()
        {
            try
            {
                // UpdateApiKeys becomes the buffer's callback. The events below and the initial
                // enqueue only queue work for it.
                _domBuffer = BufferManager.Instance.CreateLastItemBuffer<bool>(UpdateApiKeys, 0, "DOM_ApiKeysBuffer", null);
                SandwichManager.Instance.OnAccountsChanged += Instance_OnAccountsChanged;
                KeyFileManager.Instance.OnKeyFileChanged += Instance_OnKeyFileChanged;
                // Queues the first build straight away instead of waiting for a change event.
                _domBuffer.Enqueue(true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, ".ctor");
            }
        }

        private Task UpdateApiKeys(bool update)
        {
            try
            {
                Dictionary<DisplayApiKey, List<string>> updatedProperties = new Dictionary<DisplayApiKey, List<string>>();
                // Starts with every known id. Each id found in the key file is struck off, and
                // whatever remains belongs to keys no longer present.
                List<string> removedIds = _displayApiKeys.Keys.ToList();
                List<SandwichManager_Account> accounts = SandwichManager.Instance.GetAccounts().ToList();
                foreach (ApiKey key in KeyFileManager.Instance.GetKeys().ToList())
                {
                    try
                    {
                        // No matching account leaves the status at its default value.
                        SandwichManager_Account account = accounts.FirstOrDefault(x => x.ApiKeyUniqueId == key.UniqueId);
                        SandwichManager_Account_Status status = default(SandwichManager_Account_Status);
                        if (account != null)
                        {
                            status = account.Status;
                        }
                        string id = key.Id;
                        // Keys are matched by Id, so a later key in the same pass that repeats an
                        // Id reaches the update branch with the same display object.
                        if (!_displayApiKeys.ContainsKey(id))
                        {
                            // A new row is built from the key and is not added to
                            // updatedProperties.
                            DisplayApiKey displayKey = new DisplayApiKey(key);
                            if (displayKey.AccountStatus != status)
                            {
                                displayKey.AccountStatus = status;
                            }
                            _displayApiKeys.Add(id, displayKey);
                        }
                        else
                        {
                            DisplayApiKey displayKey = _displayApiKeys[id];
                            displayKey.Update(key);
                            if (displayKey.AccountStatus != status)
                            {
                                displayKey.AccountStatus = status;
                            }
                            // Copied because the next Update call clears LastUpdatedProperties.
                            List<string> changed = displayKey.LastUpdatedProperties.ToList();
                            updatedProperties.Add(displayKey, changed);
                        }
                        removedIds.Remove(id);
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                    catch (Exception ex)
                    {
                        // A failure on one key is reported and the loop moves on to the next key.
                        // ObjectDisposedException is ignored without a report.
                        Loggers.Instance?.LoggerSync?.AppFeedback(ex.Message, LoggerLevel.Error, default(ExchangeName), null);
                    }
                }
                foreach (string id in removedIds)
                {
                    // Rows whose keys have left the key file are dropped here.
                    _displayApiKeys.Remove(id);
                }
                // The list is replaced before listeners are told, so handlers of the update event
                // see the new rows.
                SetDisplayList(_displayApiKeys.Values.ToList());
                RaiseDisplayListUpdated(this);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.AppFeedback(ex.Message, LoggerLevel.Error, default(ExchangeName), null);
            }
            // All of the work runs synchronously, so an already-completed task is returned.
            return Task.CompletedTask;
        }

        /// <summary>
        /// The handler is async void, so any exception from the enqueue has to be caught and logged
        /// here; it cannot reach the caller that raised the event.
        /// </summary>
        private async void Instance_OnAccountsChanged(object sender, AccountEventArgs e)
        {
            try
            {
                await _domBuffer.Enqueue(true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnAccountsChanged");
            }
        }

        /// <summary>
        /// Same path as account changes: a key-file change only queues a rebuild through the shared
        /// buffer.
        /// </summary>
        private async void Instance_OnKeyFileChanged(object sender, EventArgs e)
        {
            try
            {
                await _domBuffer.Enqueue(true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnKeyFileChanged");
            }
        }
    }
}
