/*
 * A display row for one exposure: it inherits the SWExposure fields and adds a fixed id, the names
 * changed by the last update and a timestamp. Update copies fields from a source exposure and
 * records which ones differed. Several fields are overwritten only when the source value is
 * non-null, so a null in the source keeps the old value. AggregateValuesForSingleProperty produces
 * a summary for one column over a group of rows: sums for exposure amounts, a shared value for
 * string, bool or enum columns, and null otherwise. DOM_Exposures builds rows through the
 * constructor and refreshes them through Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MITEVEX.Engine.Exchanges;
using SW.Interfaces;
using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.PortfolioManager.Forms
{
    public class DisplayExposure : SWExposure, IAggregator<DisplayExposure>
    {

        #region Properties

        /// <summary>
        /// Generated once per instance and unrelated to UniqueId, which is what rows are matched
        /// on.
        /// </summary>
        public Guid ID { get; } = Guid.NewGuid();
        /// <summary>
        /// Emptied at the start of every Update, so an update that changes nothing leaves it empty.
        /// </summary>
        public List<string> LastUpdatedProperties { get; } = new List<string>();
        /// <summary>
        /// Set to local time when the row is built; Update does not touch it.
        /// </summary>
        public DateTime UpdateDateTime { get; set; } = DateTime.Now;

        /// <summary>
        /// side derived from the exposure
        /// </summary>
        public string Side
        {
            // Nothing is stored; each read calls GetSide, so it follows whatever Update last
            // wrote.
            get { return this.GetSide(); }
        }
        #endregion


        #region Constructors
        /// <summary>
        /// Leaves every inherited field at its default value.
        /// </summary>
        public DisplayExposure()
        {

        }

        public DisplayExposure(SWExposure balance)
        {
            // The row starts at default values, so this copies the source and lists each field
            // whose value differs from those defaults.
            Update(balance);
        }
        #endregion

        public bool Contains(SWExposure sw_object)
        {
            // Compares the same UniqueId that DOM_Exposures uses to key its rows.
            return UniqueId == sw_object.UniqueId;
        }

        public void Update(SWExposure s)
        {
            // Clearing first makes the list describe this call only.
            LastUpdatedProperties.Clear();

            #region Update
            // Unguarded fields like this are copied whenever they differ, including a change to
            // null or a default value.
            if (ExchangeName != s.ExchangeName)
            {
                ExchangeName = s.ExchangeName;
                LastUpdatedProperties.Add(nameof(ExchangeName));
            }

            if (ExchangeSite != s.ExchangeSite)
            {
                ExchangeSite = s.ExchangeSite;
                LastUpdatedProperties.Add(nameof(ExchangeSite));
            }

            // A null AccountName in the source keeps the current value and is not recorded; the
            // other null-guarded fields below follow the same rule.
            if (s.AccountName != null && AccountName != s.AccountName)
            {
                AccountName = s.AccountName;
                LastUpdatedProperties.Add(nameof(AccountName));
            }

            if (s.ApiKeyUniqueId != null && ApiKeyUniqueId != s.ApiKeyUniqueId)
            {
                ApiKeyUniqueId = s.ApiKeyUniqueId;
                LastUpdatedProperties.Add(nameof(ApiKeyUniqueId));
            }

            if (DataType != s.DataType)
            {
                DataType = s.DataType;
                LastUpdatedProperties.Add(nameof(DataType));
            }

            if (Classification != s.Classification)
            {
                Classification = s.Classification;
                LastUpdatedProperties.Add(nameof(Classification));
            }

            if (s.SymbolSW != null && SymbolSW != s.SymbolSW)
            {
                SymbolSW = s.SymbolSW;
                LastUpdatedProperties.Add(nameof(SymbolSW));
            }

            if (s.SymbolExchange != null && SymbolExchange != s.SymbolExchange)
            {
                SymbolExchange = s.SymbolExchange;
                LastUpdatedProperties.Add(nameof(SymbolExchange));
            }

            if (s.Coin != null && Coin != s.Coin)
            {
                Coin = s.Coin;
                LastUpdatedProperties.Add(nameof(Coin));
            }

            if (EE_FromWalletBalance != s.EE_FromWalletBalance)
            {
                EE_FromWalletBalance = s.EE_FromWalletBalance;
                LastUpdatedProperties.Add(nameof(EE_FromWalletBalance));
            }

            if (EE_FromUPnL != s.EE_FromUPnL)
            {
                EE_FromUPnL = s.EE_FromUPnL;
                LastUpdatedProperties.Add(nameof(EE_FromUPnL));
            }

            if (EE_FromNAV != s.EE_FromNAV)
            {
                EE_FromNAV = s.EE_FromNAV;
                LastUpdatedProperties.Add(nameof(EE_FromNAV));
            }

            if (EE_FromPositions != s.EE_FromPositions)
            {
                EE_FromPositions = s.EE_FromPositions;
                LastUpdatedProperties.Add(nameof(EE_FromPositions));
            }

            if (Effective_Exposure != s.Effective_Exposure)
            {
                Effective_Exposure = s.Effective_Exposure;
                LastUpdatedProperties.Add(nameof(Effective_Exposure));
            }

            // Because of these null guards, a row can keep user-currency values from an earlier
            // update when the source no longer supplies them.
            if (s.UserCurrency != null && UserCurrency != s.UserCurrency)
            {
                UserCurrency = s.UserCurrency;
                LastUpdatedProperties.Add(nameof(UserCurrency));
            }

            if (s.EE_FromWalletBalance_UC != null && EE_FromWalletBalance_UC != s.EE_FromWalletBalance_UC)
            {
                EE_FromWalletBalance_UC = s.EE_FromWalletBalance_UC;
                LastUpdatedProperties.Add(nameof(EE_FromWalletBalance_UC));
            }

            if (s.EE_FromUPnL_UC != null && EE_FromUPnL_UC != s.EE_FromUPnL_UC)
            {
                EE_FromUPnL_UC = s.EE_FromUPnL_UC;
                LastUpdatedProperties.Add(nameof(EE_FromUPnL_UC));
            }

            if (s.EE_FromNAV_UC != null && EE_FromNAV_UC != s.EE_FromNAV_UC)
            {
                EE_FromNAV_UC = s.EE_FromNAV_UC;
                LastUpdatedProperties.Add(nameof(EE_FromNAV_UC));
            }

            if (s.EE_FromPositions_UC != null && EE_FromPositions_UC != s.EE_FromPositions_UC)
            {
                EE_FromPositions_UC = s.EE_FromPositions_UC;
                LastUpdatedProperties.Add(nameof(EE_FromPositions_UC));
            }

            if (s.Effective_Exposure_UC != null && Effective_Exposure_UC != s.Effective_Exposure_UC)
            {
                Effective_Exposure_UC = s.Effective_Exposure_UC;
                LastUpdatedProperties.Add(nameof(Effective_Exposure_UC));
            }

            if (s.Perc_EE != null && Perc_EE != s.Perc_EE)
            {
                Perc_EE = s.Perc_EE;
                LastUpdatedProperties.Add(nameof(Perc_EE));
            }

            #endregion
        }

        /// <summary>
        /// Returns one summary value for a column across the given rows; null means there is no
        /// single value to show.
        /// </summary>
        public object AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayExposure> values)
        {

            switch (property.Name)
            {
                case nameof(EE_FromWalletBalance):
                    // Coin amounts are summed only when every row has the same Coin. For example,
                    // BTC 1.5 and BTC 2 give 3.5, while BTC and ETH give null; an empty list has
                    // zero distinct coins and also gives null.
                    if (values.Select(x=>x.Coin).Distinct().Count() == 1) 
                        return values.Sum(x => x.EE_FromWalletBalance);
                    return null;

                case nameof(EE_FromUPnL):
                    if (values.Select(x=>x.Coin).Distinct().Count() == 1)
                        return values.Sum(x => x.EE_FromUPnL);
                    return null;

                case nameof(EE_FromNAV):
                    if (values.Select(x=>x.Coin).Distinct().Count() == 1)
                        return values.Sum(x => x.EE_FromNAV);
                    return null;

                case nameof(EE_FromPositions):
                    if (values.Select(x=>x.Coin).Distinct().Count() == 1)
                        return values.Sum(x => x.EE_FromPositions);
                    return null;

                case nameof(Effective_Exposure):
                    if (values.Select(x=>x.Coin).Distinct().Count() == 1)
                        return values.Sum(x => x.Effective_Exposure);
                    return null;

                case nameof(EE_FromWalletBalance_UC):
                    // Values in the user currency are summed whatever the coin, with nulls counted
                    // as 0, so an empty list gives 0.
                    return values.Sum(x => x.EE_FromWalletBalance_UC ?? 0);
                case nameof(EE_FromUPnL_UC):
                    return values.Sum(x => x.EE_FromUPnL_UC ?? 0);
                case nameof(EE_FromNAV_UC):
                    return values.Sum(x => x.EE_FromNAV_UC ?? 0);
                case nameof(EE_FromPositions_UC):
                    return values.Sum(x => x.EE_FromPositions_UC ?? 0);
                case nameof(Effective_Exposure_UC):
                    return values.Sum(x => x.Effective_Exposure_UC ?? 0);
                case nameof(Perc_EE):
                    // Summed in the same way as the user-currency amounts, with nulls counted as
                    // 0.
                    return values.Sum(x => x.Perc_EE ?? 0);
                case nameof(UpdateDateTime):
                    return null; //datetime aggregation is too complicated and can be achieved in different ways, so no common pattern will be helpfull
                default:
                    // Other text, bool and enum columns show a value only when all rows agree, for
                    // example the same ExchangeName on every row.
                    if (property.PropertyType == typeof(string) ||
                      property.PropertyType == typeof(bool) ||
                      property.PropertyType.IsEnum)
                    {
                        // Distinct compares the boxed values with default equality, so strings are
                        // compared by content and enums and bools by value.
                        var ros = values.Select(x => property.GetValue(x)).Distinct().ToList();
                        if (ros.Count == 1) return ros.Single();
                    }
                    // Columns of any other type, or with values that disagree, get no summary.
                    return null;
            }
        }
    }
}
