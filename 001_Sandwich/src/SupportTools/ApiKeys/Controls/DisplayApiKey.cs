/*
 * Wraps an ApiKey as a grid row: a record that extends ApiKey with display-only state such as the
 * account load status, a display copy of the groups and an edit cell value. Update copies changed
 * values from a source key and records their property names in LastUpdatedProperties, which
 * DOM_ApiKeys reads after each refresh; the ApiKey constructor goes through it too.
 * AggregateValuesForSingleProperty folds one property across several rows into one value, and
 * Contains matches a row to a key by GUID and unique id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sandwich.CustomControls.AdvancedDataGridView;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.EngineModels;

namespace Sandwich.SupportTools.ApiKeys.Controls
{
    public record DisplayApiKey : ApiKey, IAggregator<DisplayApiKey>, IDisplayObject<ApiKey>, IDisplayObject
    {
        public DisplayApiKey()
        {
        }

        /// <summary>
        /// The new row takes every value that Update accepts, and LastUpdatedProperties names each
        /// field that differed from its default, plus UpdateDateTime.
        /// </summary>
        public DisplayApiKey(ApiKey apiKey)
        {
            Update(apiKey);
        }

        /// <summary>
        /// Set to local time by Update, and only when at least one property changed.
        /// </summary>
        public DateTime UpdateDateTime { get; private set; }

        public List<string> LastUpdatedProperties { get; } = [];

        /// <summary>
        /// A new Guid per instance, so two rows built from the same key still get different IDs.
        /// </summary>
        Guid IDisplayObject.ID { get; } = Guid.NewGuid();

        public SWExchangeLoadingStatus AccountStatus { get; set; }

        public List<string> DisplayGroups { get; set; }

        /// <summary>
        /// Joins the groups with a pipe, e.g. a and b give a|b; null groups give an empty string.
        /// </summary>
        public string GroupString => string.Join('|', DisplayGroups ?? new List<string>());

        public string Edit { get; set; } = nameof(Edit);

        /// <summary>
        /// Only Valid and string, bool or enum properties are aggregated; any other type returns
        /// null and leaves this row unchanged.
        /// </summary>
        public object? AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayApiKey> values)
        {
            if (property.Name == nameof(Valid))
            {
                // Example: true and true give true; true and false, or null and true, give false;
                // an empty list also gives false because no single value exists.
                var valids = values.Select(x => property.GetValue(x)).Cast<bool?>().Distinct().ToList();

                if (valids.Count == 1)
                {
                    Valid = valids.Single();
                }
                else
                {
                    Valid = false;
                }

                return Valid;
            }

            if (property.PropertyType == typeof(string) || property.PropertyType == typeof(bool) || property.PropertyType.IsEnum)
            {
                // If all rows share one value, it is written to this row when the property has a
                // setter and then returned; otherwise, including for an empty list, the property
                // is set to null and null is returned.
                var cellValues = values.Select(x => property.GetValue(x)).Distinct().ToList();

                if (cellValues.Count == 1)
                {
                    if (property.CanWrite)
                    {
                        property.SetValue(this, cellValues.Single());
                    }

                    return cellValues.Single();
                }
                else
                {
                    if (property.CanWrite)
                    {
                        property.SetValue(this, null);
                    }
                }
            }

            return null;
        }

        public bool Contains(ApiKey sw_object)
        {
            // Both must match, so a key with the same UniqueId but a different GUID is not
            // contained.
            return GUID == sw_object.GUID
                && UniqueId == sw_object.UniqueId;
        }

        public void Update(ApiKey s)
        {
            LastUpdatedProperties.Clear();

            // A null source value never clears a field; every check below that tests the source
            // for null follows the same rule.
            if (s.GUID != null && GUID != s.GUID)
            {
                GUID = s.GUID;
                LastUpdatedProperties.Add(nameof(GUID));
            }

            if (s.Id != null && Id != s.Id)
            {
                Id = s.Id;
                LastUpdatedProperties.Add(nameof(Id));
            }

            if (s.Secret != null && Secret != s.Secret)
            {
                Secret = s.Secret;
                LastUpdatedProperties.Add(nameof(Secret));
            }

            if (s.ThirdEntry != null && ThirdEntry != s.ThirdEntry)
            {
                ThirdEntry = s.ThirdEntry;
                LastUpdatedProperties.Add(nameof(ThirdEntry));
            }

            // Site has no null check, so whatever the source holds overwrites this row;
            // ExchangeName, BorderColor, Enabled, UserID and LastLoaded behave the same way.
            if (Site != s.Site)
            {
                Site = s.Site;
                LastUpdatedProperties.Add(nameof(Site));
            }

            if (s.AccountName != null && AccountName != s.AccountName)
            {
                AccountName = s.AccountName;
                LastUpdatedProperties.Add(nameof(AccountName));
            }

            if (s.Description != null && Description != s.Description)
            {
                Description = s.Description;
                LastUpdatedProperties.Add(nameof(Description));
            }

            if (ExchangeName != s.ExchangeName)
            {
                ExchangeName = s.ExchangeName;
                LastUpdatedProperties.Add(nameof(ExchangeName));
            }

            if (BorderColor != s.BorderColor)
            {
                BorderColor = s.BorderColor;
                LastUpdatedProperties.Add(nameof(BorderColor));
            }

            if (s.Note1 != null && Note1 != s.Note1)
            {
                Note1 = s.Note1;
                LastUpdatedProperties.Add(nameof(Note1));
            }

            if (s.Note2 != null && Note2 != s.Note2)
            {
                Note2 = s.Note2;
                LastUpdatedProperties.Add(nameof(Note2));
            }

            if (s.ValidationError != null && ValidationError != s.ValidationError)
            {
                ValidationError = s.ValidationError;
                LastUpdatedProperties.Add(nameof(ValidationError));
            }

            // SequenceEqual compares entries in order; on a difference the existing collection is
            // emptied and refilled rather than replaced.
            if (s.AdditionalInformation != null && !AdditionalInformation.SequenceEqual(s.AdditionalInformation))
            {
                AdditionalInformation.Clear();

                foreach (var kvp in s.AdditionalInformation)
                {
                    AdditionalInformation[kvp.Key] = kvp.Value;
                }

                LastUpdatedProperties.Add(nameof(AdditionalInformation));
            }

            if (s.Groups != null && Groups != s.Groups)
            {
                Groups = s.Groups;
                // DisplayGroups gets the same reference as Groups and is what GroupString reads;
                // it is left unchanged when the source groups are null.
                DisplayGroups = s.Groups;

                LastUpdatedProperties.Add(nameof(Groups));
            }

            if (s.Valid != null && Valid != s.Valid)
            {
                Valid = s.Valid;
                LastUpdatedProperties.Add(nameof(Valid));
            }

            if (s.Name != null && Name != s.Name)
            {
                Name = s.Name;
                LastUpdatedProperties.Add(nameof(Name));
            }

            if (s.Permissions != null && Permissions != s.Permissions)
            {
                Permissions = s.Permissions;
                LastUpdatedProperties.Add(nameof(Permissions));
            }

            if (Enabled != s.Enabled)
            {
                Enabled = s.Enabled;
                LastUpdatedProperties.Add(nameof(Enabled));
            }

            if (UserID != s.UserID)
            {
                UserID = s.UserID;
                LastUpdatedProperties.Add(nameof(UserID));
            }

            if (s.Email != null && Email != s.Email)
            {
                Email = s.Email;
                LastUpdatedProperties.Add(nameof(Email));
            }

            if (s.Created != null && Created != s.Created)
            {
                Created = s.Created;
                LastUpdatedProperties.Add(nameof(Created));
            }

            if (s.Expiry != null && Expiry != s.Expiry)
            {
                Expiry = s.Expiry;
                LastUpdatedProperties.Add(nameof(Expiry));
            }

            if (LastLoaded != s.LastLoaded)
            {
                LastLoaded = s.LastLoaded;
                LastUpdatedProperties.Add(nameof(LastLoaded));
            }

            if (s.Tag != null && Tag != s.Tag)
            {
                Tag = s.Tag;

                LastUpdatedProperties.Add(nameof(Tag));
            }

            if (s.CustomBalances != null && CustomBalances != s.CustomBalances)
            {
                CustomBalances = s.CustomBalances;
                LastUpdatedProperties.Add(nameof(CustomBalances));
            }

            // UpdateDateTime is stamped and named last only if something changed; e.g. if only
            // Name and Enabled differ, the list ends as Name, Enabled, UpdateDateTime.
            if (LastUpdatedProperties.Count > 0)
            {
                UpdateDateTime = DateTime.Now;
                LastUpdatedProperties.Add(nameof(UpdateDateTime));
            }
        }

        public override string ToString()
        {
            return $"{ExchangeName} - {Site} - {AccountName}";
        }
    }
}
