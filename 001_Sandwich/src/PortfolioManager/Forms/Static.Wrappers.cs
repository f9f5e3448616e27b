/*
 * Wraps engine types for the WinForms portfolio manager. One pairs a leverage/margin helper with
 * its radio button. The other copies a rate-limit snapshot onto itself one property at a time and
 * raises PropertyChanged only for values that changed.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.WebService.Models;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using MITEVEX.Models.DTO.System;

namespace Sandwich.PortfolioManager.Forms;

#region LeverageMarginHelper_Ext, RateLimit_Display

public class LeverageMarginHelper_Ext(RadioButton rbtn, ExchangeName exchangeName) : LeverageMarginHelper(exchangeName)
{
    public RadioButton RadioButton { get; private set; } = rbtn;
}

public class RateLimit_Display : RateLimitSnapshot, INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Built once per type from RateLimitSnapshot, including non-public instance properties.
    /// </summary>
    private static PropertyInfo[] properties = typeof(RateLimitSnapshot).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);

    public void Update(RateLimitSnapshot newPOCO)
    {
        foreach (PropertyInfo p in properties)
        {
            // Read-only properties are skipped.
            if (p.CanWrite)
            {
                object? newValue = p.GetValue(newPOCO);
                object? currentValue = p.GetValue(this);

                // Non-matching null instances, or appropriate updates will enumerate
                if (((newValue != null) && !newValue.Equals(currentValue)) || ((currentValue != null) && !currentValue.Equals(newValue)))
                {
                    // Reached for null-to-value or value-to-null changes; two nulls fire nothing.
                    p.SetValue(this, newValue);
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(p.Name));
                }
            }
        }
    }
}
#endregion
