/*
 * Defines the concrete notification types by fixing the item type of the generic added-or-updated
 * and deleted lists. Balance, position, order and fill notifications also carry the ApiKeyUniqueId
 * of their account. Instrument, currency, account instrument and exposure notifications do not.
 */
using MITEVEX.Models.DTO.Private;

namespace MITEVEX.Models.EngineModels;

public class SWAccountNotification<T> : SWNotification<T>
{
   	public string ApiKeyUniqueId { get; set; }
}

public class AccountInstrumentsNotification : SWNotification<AccountInstrumentDTO>;
public class SWInstrumentsNotification : SWNotification<MITEVEX.Models.DTO.Public.SWInstrumentDTO>;
public class SWCurrencyNotification : SWNotification<MITEVEX.Models.DTO.Public.SWCurrencyDTO>;
public class SWBalanceNotification : SWAccountNotification<MITEVEX.Models.DTO.Private.SWBalanceDTO>;
public class SWPositionNotification : SWAccountNotification<MITEVEX.Models.DTO.Private.SWPositionDTO>;
public class SWOrderNotification : SWAccountNotification<MITEVEX.Models.DTO.Private.SWOrderDTO>;
public class SWFillNotification : SWAccountNotification<MITEVEX.Models.DTO.Private.SWFillDTO>;
public class SWExposureNotification : SWNotification<MITEVEX.Models.DTO.Private.SWExposureDTO>;
