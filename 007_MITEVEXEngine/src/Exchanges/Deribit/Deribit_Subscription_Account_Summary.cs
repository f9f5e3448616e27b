/*
 * Holds one account summary as System.Text.Json deserializes it, with each JsonPropertyName
 * attribute binding a snake_case key to its property. It has no methods or shared state: a caller
 * deserializes a payload into it and reads the values in any order.
 */
using System.Text.Json.Serialization;


namespace MITEVEX.Engine.Exchanges.Deribit
{
    /// <summary>
    /// Every numeric property is a non-nullable decimal, so an absent key leaves 0, and a JSON null
    /// on one of them makes deserialization throw instead of giving an empty value.
    /// </summary>
    public class Deribit_Subscription_Account_Summary
    {
        // https://docs.deribit.com/#user-portfolio-subaccount_name

        

            [JsonPropertyName("available_funds")]
            public decimal Available_Funds { get; set; }

            /// <summary>
            /// Copied as sent alongside Available_Funds; neither value is derived here from the
            /// other or from Balance.
            /// </summary>
            [JsonPropertyName("available_withdrawal_funds")]
            public decimal Available_Withdrawal_Funds { get; set; }

            [JsonPropertyName("balance")]
            public decimal Balance { get; set; }

            /// <summary>
            /// Currency and Referrer_Id are the only string properties and have no initializer, so
            /// each stays null when its key is missing.
            /// </summary>
            [JsonPropertyName("currency")]
            public string Currency { get; set; }

            [JsonPropertyName("delta_total")]
            public decimal Delta_Total { get; set; }

            [JsonPropertyName("equity")]
            public decimal Equity { get; set; }

            [JsonPropertyName("estimated_liquidation_ratio")]
            public decimal Estimated_Liquidation_Ratio { get; set; }

            [JsonPropertyName("futures_pl")]
            public decimal Futures_Pl { get; set; }

            [JsonPropertyName("futures_session_rpl")]
            public decimal Futures_Session_Rpl { get; set; }

            [JsonPropertyName("futures_session_upl")]
            public decimal Futures_Session_Upl { get; set; }

            [JsonPropertyName("initial_margin")]
            public decimal Initial_Margin { get; set; }

            [JsonPropertyName("maintenance_margin")]
            public decimal Maintenance_Margin { get; set; }

            [JsonPropertyName("margin_balance")]
            public decimal Margin_Balance { get; set; }

            [JsonPropertyName("options_delta")]
            public decimal Options_Delta { get; set; }

            [JsonPropertyName("options_gamma")]
            public decimal Options_Gamma { get; set; }

            [JsonPropertyName("options_pl")]
            public decimal Options_Pl { get; set; }

            [JsonPropertyName("options_session_rpl")]
            public decimal Options_Session_Rpl { get; set; }

            [JsonPropertyName("options_session_upl")]
            public decimal Options_Session_Upl { get; set; }

            [JsonPropertyName("options_theta")]
            public decimal Options_Theta { get; set; }

            [JsonPropertyName("options_value")]
            public decimal Options_Value { get; set; }

            [JsonPropertyName("options_vega")]
            public decimal Options_Vega { get; set; }

            /// <summary>
            /// An absent key leaves false, which cannot be told apart from an explicit false in the
            /// payload.
            /// </summary>
            [JsonPropertyName("portfolio_margining_enabled")]
            public bool Portfolio_Margining_Enabled { get; set; }

            /// <summary>
            /// Projected values map to their own properties beside the current ones; nothing here
            /// compares or combines them.
            /// </summary>
            [JsonPropertyName("projected_delta_total")]
            public decimal Projected_Delta_Total { get; set; }

            [JsonPropertyName("projected_initial_margin")]
            public decimal Projected_Initial_Margin { get; set; }

            [JsonPropertyName("projected_maintenance_margin")]
            public decimal Projected_Maintenance_Margin { get; set; }

            [JsonPropertyName("referrer_id")]
            public string Referrer_Id { get; set; }

            [JsonPropertyName("session_rpl")]
            public decimal Session_Rpl { get; set; }

            [JsonPropertyName("session_upl")]
            public decimal Session_Upl { get; set; }

            /// <summary>
            /// Taken as sent, not summed from Futures_Pl and Options_Pl.
            /// </summary>
            [JsonPropertyName("total_pl")]
            public decimal Total_Pl { get; set; }
        
        }
}
