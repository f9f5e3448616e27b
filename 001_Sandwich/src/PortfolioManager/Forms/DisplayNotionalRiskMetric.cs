/*
 * Display row for a notional risk metric, filled from and refreshed by a NotionalRiskMetric,
 * matched to incoming metrics by ApiKeyUniqueId, and able to merge several rows into one value per
 * property.
 */
using MITEVEX.Models.DTO.Private;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Sandwich.PortfolioManager.Forms
{

    public class DisplayNotionalRiskMetric : NotionalRiskMetric, IAggregator<DisplayNotionalRiskMetric>, IDisplayObject<NotionalRiskMetric>
    {
        public Guid ID { get; } = Guid.NewGuid();
        public List<string> LastUpdatedProperties { get; } = new List<string>();        
        public DateTime UpdateDateTime { get; set; } = DateTime.Now;
        public DisplayNotionalRiskMetric() { }
        public DisplayNotionalRiskMetric(NotionalRiskMetric balance)
        {
            // Writes the user's base currency onto the incoming object before copying, so the
            // caller's metric is changed too.
            balance.UserCurrency = UserSettings.Instance.UserBaseCurrency;
            Update(balance);
        }
        public bool Contains(NotionalRiskMetric sw_object) => ApiKeyUniqueId == sw_object.ApiKeyUniqueId;


        public void Update(NotionalRiskMetric s) => SWModelsDTOPrivateExtensions.Update(this, s);

        public object AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayNotionalRiskMetric> values)
        {
            string propertyName = property.Name;

            // Only string, bool and enum properties merge: a value shared by every row is
            // returned, while mixed values, an empty list or any other type give null. Example:
            // ["X","X"] gives "X"; ["X","Y"] gives null.
            if (property.PropertyType == typeof(string) || property.PropertyType == typeof(bool) || property.PropertyType.IsEnum)
            {
                var distinctValues = values.Select(x => property.GetValue(x)).Distinct().ToList();
                if (distinctValues.Count == 1)
                {
                    return distinctValues.Single();
                }
            }
            return default;
        }

    }
        
}
