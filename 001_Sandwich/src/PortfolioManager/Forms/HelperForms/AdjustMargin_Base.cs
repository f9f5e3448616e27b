/*
 * A view-model base that ties a margin-adjustment form to one position on one exchange account.
 * The constructor subscribes to the position and balance feeds. A matching position update, or any
 * balance update, runs the subclass's Refresh, which fills the notify properties that the form
 * binds to. Every setter raises PropertyChanged on the form's UI thread and drops it once the form
 * is gone. TransferMargin sends a signed amount for the three supported exchanges and shows the
 * result as a toast. Dispose unsubscribes from both feeds and clears the form, position and
 * account references.
 */
using Sandwich.Forms.ToastNotifications;
using log4net;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Sandwich.PortfolioManager.Forms.HelperForms;
/// <summary>
/// Subclasses supply Refresh to copy one exchange's position fields into the properties below. The
/// base decides when Refresh runs and how changes reach the form.
/// </summary>
internal abstract class AdjustMargin_Base : INotifyPropertyChanged, IDisposable
{
    #region Abstract
    /// <summary>
    /// Called from OnPositionUpdate and OnBalances, which run on whatever thread the feed uses, so
    /// setters reached from here depend on OnPropertyChanged to marshal to the UI thread.
    /// </summary>
    public abstract Task Refresh();
    #endregion

    #region Fields
    /// <summary>
    /// Used only to marshal notifications to the UI thread and to detect disposal; once Dispose
    /// sets it to null, every notification is dropped.
    /// </summary>
    Form _frm;
    IncDec _increaseDecrease;
    #endregion

    #region Properties
    public SWPositionDTO Position { get; private set; }
    public ISWExchange SWExchange { get; private set; }
    public IncDec IncreaseDecrease
    {
        get { return _increaseDecrease; }
        // Description, Max_Description and Max_String are built from IncreaseDecrease, so they are
        // notified as well. Assigning the current value to itself is how subclasses re-raise these notifications.
        set { _increaseDecrease = value; OnPropertyChanged(nameof(IncreaseDecrease)); OnPropertyChanged(nameof(Description)); OnPropertyChanged(nameof(Max_Description)); OnPropertyChanged(nameof(Max_String)); }
    }

    /// <summary>
    /// Rounds with RoundDecimalForDisplay, then formats with "N" and as many decimals as
    /// GetDecimals reports for the rounded value, so group separators are included.
    /// </summary>
    protected string FormatNumberToMagnitude(decimal value)
    {
        var roundedValue = value.RoundDecimalForDisplay();
        var decimals = roundedValue.GetDecimals();
        return roundedValue.ToString($"N{decimals}");
    }
    #endregion

    #region View Properties
    /// <summary>
    /// The enum member name is used as written, giving for example "Increase Margin on " followed
    /// by the position's SymbolExchange.
    /// </summary>
    public string Description => $"{IncreaseDecrease} Margin on {Position.SymbolExchange}";
    #endregion

    #region Constructor
    public AdjustMargin_Base(ISWExchange account, SWPositionDTO position, Form frm)
    {
        Position = position;
        SWExchange = account;
        _frm = frm;

        // Both handlers are registered before any data arrives; Dispose removes them with the same
        // method groups.
        WinFormsServiceProvider.SWFunnel.SubscribeToPositions(SWSubscribeType.Subscribe, OnPositions);
        WinFormsServiceProvider.SWFunnel.SubscribeToBalances(SWSubscribeType.Subscribe, Instance_OnBalances);
    }

    async Task OnPositions(SWPositionNotification positions)
    {
        try
        {
            // Both AccountName and Id must match, so a position with the same Id on another
            // account is ignored; only the first match in the batch is used.
            var updatedPosition = positions.AddedOrUpdated.FirstOrDefault(x => x.AccountName == Position.AccountName && x.Id == Position.Id);

            if (updatedPosition != default)
            {
                Position = updatedPosition;
                await OnPositionUpdate();
            }
        }
        catch (Exception e)
        {
            // Logging errors are swallowed too, so this handler does not throw back into the feed.
            try { await WinFormsServiceProvider.Logger.Error_UI(e, nameof(OnPositions)); } catch (Exception) { }
        }
    }

    /// <summary>
    /// Virtual so a subclass can react to position updates differently; by default it just
    /// refreshes.
    /// </summary>
    protected virtual async Task OnPositionUpdate()
    {
        await Refresh();
    }

    async Task Instance_OnBalances(SWBalanceNotification balances)
    {
        try
        {
            // Balance updates are not filtered by account here, so any balance change triggers a
            // refresh; the default OnBalances ignores the list itself.
            await OnBalances(balances.AddedOrUpdated);
        }
        catch (Exception e)
        {
            try { await WinFormsServiceProvider.Logger.Error(e, nameof(Instance_OnBalances)); } catch (Exception) { }
        }
    }
    protected virtual async Task OnBalances(List<SWBalanceDTO> e)
    {
        await Refresh();
    }
    #endregion

    #region Method
    /// <summary>
    /// Counts ObjectDisposedExceptions swallowed below; a warning is attempted at each multiple of
    /// five (5, 10, 15...).
    /// </summary>
    int _objectDisposedExceptionCounter = 0;
    public event PropertyChangedEventHandler? PropertyChanged;

    void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
        try
        {
            if (propertyName == "")
                return;

            // With no form, for example after Dispose, the notification is dropped.
            if (_frm == null)
                return;

            if (_frm.IsDisposed)
                return;

            // Invoke re-enters this method on the UI thread, where InvokeRequired is false, so the
            // event is raised there. The form can still be disposed between the IsDisposed check
            // and Invoke, which lands in the catch below.
            if (_frm.InvokeRequired)
            {
                _frm.Invoke(new Action(() => { OnPropertyChanged(propertyName); }));
                return;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        catch (ObjectDisposedException)
        {
            _objectDisposedExceptionCounter++;
            if (_objectDisposedExceptionCounter % 5 == 0)
                WinFormsServiceProvider.Logger.LogWarningMessageOnce($"frmAdjustMargin has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.", null);
        }
    }


    /// <summary>
    /// Transfers the specificed margin value. It will be a positive transfer if 'Increase' and a negative transfer if 'Decrease'
    /// </summary>
    public async Task TransferMargin(decimal marginToTransfer)
    {

        // Accounts on any other exchange return here without a transfer or a toast.
        if (SWExchange.SWExchangeInfo.KeyDTO.ExchangeName != ExchangeName.Binance
            && SWExchange.SWExchangeInfo.KeyDTO.ExchangeName != ExchangeName.Bybit
            && SWExchange.SWExchangeInfo.KeyDTO.ExchangeName != ExchangeName.Hyperliquid
            )
        {
            return;
        }

        // Increase sends the amount as given and Decrease negates it, so decreasing by 25 sends
        // -25.
        SWMarginAndLeverageFeedback sWMarginAndLeverageFeedback = await SWExchange.TransferPositionMargin(positionId: Position.Id, (IncDec.Increase == IncreaseDecrease ? 1 : -1) * marginToTransfer);

        // A null result shows no toast; otherwise the toast type follows Success.
        if (sWMarginAndLeverageFeedback != null)
        {
            ToastManager.Instance.ShowToast(sWMarginAndLeverageFeedback.DisplayString, sWMarginAndLeverageFeedback.Success ? ToastType.Success : ToastType.Error);
        }
    }
    #endregion

    #region Dispose
    /// <summary>
    /// Unsubscribes first, then clears the fields. The Binance and Hyperliquid Refresh methods
    /// return early on the cleared references, and the null form silences notifications.
    /// </summary>
    public void Dispose()
    {
        WinFormsServiceProvider.SWFunnel.SubscribeToBalances(SWSubscribeType.UnSubscribe, Instance_OnBalances);
        WinFormsServiceProvider.SWFunnel.SubscribeToPositions(SWSubscribeType.UnSubscribe, OnPositions);
        _frm = null;
        Position = null;
        SWExchange = null;
    }
    #endregion

    #region Notify Properties - Current
    public string CurrentMargin_String
    {
        // Uses MarginIncreaseDecimals, so with 1 decimal a value of 12.34 and currency USDT shows
        // "12.3 USDT".
        get { return $"{CurrentMargin_Value.ToString($"N{MarginIncreaseDecimals}")} {CurrentMargin_Currency}"; }
    }
    decimal _currentMargin_Value;
    public decimal CurrentMargin_Value
    {
        get { return _currentMargin_Value; }
        // The formatted string is notified together with the raw value so bound labels update.
        set { _currentMargin_Value = value; OnPropertyChanged(nameof(CurrentMargin_Value)); OnPropertyChanged(nameof(CurrentMargin_String)); }
    }

    string _currentMargin_Currency;
    public string CurrentMargin_Currency
    {
        get { return _currentMargin_Currency; }
        set { _currentMargin_Currency = value; OnPropertyChanged(nameof(CurrentMargin_Currency)); OnPropertyChanged(nameof(CurrentMargin_String)); }
    }
    #endregion

    #region Notify Properties - Maximums
    public string Max_Description => $"Max. {IncreaseDecrease}";
    public string Max_String
    {
        // With no maximum for the current direction, only a dash and the currency are shown.
        get { return Max.HasValue ? $"{Max.Value.ToString($"N{MarginIncreaseDecimals}")} {Max_Currency}" : $"- {Max_Currency}"; }
    }
    public decimal? Max
    {
        // No setter raises a notification for Max itself; changes reach the form through
        // Max_String, which is notified when the direction or either maximum changes.
        get { return IncreaseDecrease == IncDec.Increase ? Max_Increase : Max_Decrease; }
    }
    string _max_Currency;
    public string Max_Currency
    {
        get { return _max_Currency; }
        set { _max_Currency = value; OnPropertyChanged(nameof(Max_Currency)); OnPropertyChanged(nameof(Max_String)); }
    }
    decimal? _max_Increase;
    public decimal? Max_Increase
    {
        get { return _max_Increase; }
        set { _max_Increase = value; OnPropertyChanged(nameof(Max_Increase)); OnPropertyChanged(nameof(Max_String)); }
    }
    decimal? _max_Decrease;
    public decimal? Max_Decrease
    {
        get { return _max_Decrease; }
        set { _max_Decrease = value; OnPropertyChanged(nameof(Max_Decrease)); OnPropertyChanged(nameof(Max_String)); }
    }
    #endregion

    #region Notify Properties - Liqudation Price
    public string Liquidation_String
    {
        get
        {
            // Decimals come from the value itself through GetDecimals, not from
            // MarginIncreaseDecimals.
            int decimals = Liquidation_Value.GetDecimals();
            return $"{Liquidation_Value.ToString($"N{decimals}")} {Liquidation_Currency}";
        }
    }
    string _liquidation_Currency;
    public string Liquidation_Currency
    {
        get { return _liquidation_Currency; }
        set { _liquidation_Currency = value; OnPropertyChanged(nameof(Liquidation_Currency)); OnPropertyChanged(nameof(Liquidation_String)); }
    }
    decimal _liquidation_Value;
    public decimal Liquidation_Value
    {
        get { return _liquidation_Value; }
        set { _liquidation_Value = value; OnPropertyChanged(nameof(Liquidation_Value)); OnPropertyChanged(nameof(Liquidation_String)); }
    }
    #endregion

    #region Numeric - Increase Decimals
    /// <summary>
    /// The setter notifies only this property, so CurrentMargin_String and Max_String show the new
    /// count only after one of their own setters next fires.
    /// </summary>
    int _marginIncreaseDecimals = 1;
    public int MarginIncreaseDecimals
    {
        get { return _marginIncreaseDecimals; }
        set { _marginIncreaseDecimals = value; OnPropertyChanged(nameof(MarginIncreaseDecimals)); }
    }
    #endregion

}
