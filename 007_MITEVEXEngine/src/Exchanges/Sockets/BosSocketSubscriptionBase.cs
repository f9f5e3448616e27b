using MITEVEX.Models.DTO.Socket;
using MITEVEX.Engine.Models;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO;
using MITEVEX.Utilities;

namespace MITEVEX.Engine.Exchanges.Sockets;

/// <summary>
/// Wraps a DTO. Every setter writes through to it and sets IsDirty only on an actual change, and
/// nothing here clears IsDirty.
/// </summary>
public class BosSocketSubscriptionBase: IBosSocketSubscription, IGetDTO<BosSocketSubscriptionDTO>, IIsDirty
{
    #region Intrafields
    /// <summary>
    /// Ten below int.MaxValue, so MessageNoticed can increment MessageCount once more without
    /// overflowing before it wraps.
    /// </summary>
    private static int _almostMaxInt = 2147483637;

    /// <summary>
    /// Holds the send time put aside on deactivation so that reactivation can restore it.
    /// </summary>
    private DateTime _lastUtcSubscribe;
    private BosSocketSubscriptionDTO _dto;
    #endregion
    
    #region FaceProperties
    public string SubscriptionId
    {
        get => _dto.SubscriptionId;
        set
        {
            if (value == _dto.SubscriptionId) return;
            _dto.SubscriptionId = value;
            if (!IsDirty) IsDirty = true;
        }
    }
    
    public DateTime LastActivatedUTC
    {
        get => _dto.LastActivatedUTC;
        set
        {
            if(value == _dto.LastActivatedUTC) return;
            _dto.LastActivatedUTC = value;
            if (!IsDirty) IsDirty = true;
        }
    }
    
    public DateTime LastSubscriptionSentUTC
    {
        get => _dto.LastSubscriptionSentUTC;
        set
        {
            if(value == _dto.LastSubscriptionSentUTC) return;
            _dto.LastSubscriptionSentUTC = value;
            if (!IsDirty) IsDirty = true;
        }
    }
    
    public bool IsPrivate
    {
        get => _dto.IsPrivate;
        set
        {
            if(value == _dto.IsPrivate) return;
            _dto.IsPrivate = value;
            if (!IsDirty) IsDirty = true;
        }
    }
    public int MessageCount
    {
        get => _dto.MessageCount;
        set
        {
            if(value == _dto.MessageCount) return;
            _dto.MessageCount = value;
            if (!IsDirty) IsDirty = true;
        }
    }

    public bool MarkedForUnsubscription
    {
        get => _dto.MarkedForUnsubscription;
        set
        {
            if(value == _dto.MarkedForUnsubscription) return;
            _dto.MarkedForUnsubscription = value;
            if (!IsDirty) IsDirty = true;
        }
    }
    
    public DateTime LastMessageReceivedUTC
    {
        get => _dto.LastMessageReceivedUTC;
        set
        {
            if(value == _dto.LastMessageReceivedUTC) return;
            _dto.LastMessageReceivedUTC = value;
            if (!IsDirty) IsDirty = true;
        }
    }

    private void LogError(string message)
    {
        Task.Run(async () => 
        {
            try
            {
                await GlobalServices.Logger.Error(message);
            }
            catch (Exception)
            {
                // ignored
            }
        });
    }
    /// <summary>
    /// Serialises the IsActive setter; CurrentCount of zero means another setter is already inside.
    /// </summary>
    private SemaphoreSlim _activeSemaphore = new (1,1);
    public bool IsActive
    {
        get => _dto.IsActive;
        set
        {
            // Setting an active subscription active again only refreshes LastActivatedUTC; setting
            // an inactive one inactive again changes nothing.
            if (_dto.IsActive == value)
            {
#pragma warning disable CS4014
                if (_dto.IsActive)
                {
                    LastActivatedUTC = SWDateTime.UTCNow;
                }

                return;
            }
            try
            {
                if (_activeSemaphore.CurrentCount == 0)
                {
                    LogError("Multiple setters in the Active property of BosSocketSubscriptionBase. This is really not expected...ever. ID: " +  SubscriptionId);
                }
                
                
               
                // Blocking wait, so a second concurrent setter stalls until the first releases in
                // the finally.
                _activeSemaphore.Wait();
                if (_dto.IsActive != value)
                {
                    if(!IsDirty) IsDirty = true;
                }

                _dto.IsActive = value;
                // Deactivation resets LastActivatedUTC to MinValue, which makes SubscriptionTime
                // report zero.
                LastActivatedUTC = _dto.IsActive ? SWDateTime.UTCNow : DateTime.MinValue;
                if (!_dto.IsActive)
                {
                    // Deactivation moves the send time aside and clears it. Reactivation puts it
                    // back only if nothing newer was set in between.
                    _lastUtcSubscribe = LastSubscriptionSentUTC;
                    LastSubscriptionSentUTC = DateTime.MinValue;
                }
                else if (LastSubscriptionSentUTC == DateTime.MinValue)
                {
                    LastSubscriptionSentUTC = _lastUtcSubscribe;
                    // After restoring, the stash holds the reactivation time for the next cycle.
                    _lastUtcSubscribe = SWDateTime.UTCNow;
                }

                // Starts the clock that NotActiveFor5s reads; null while active.
                _nonActiveStart = _dto.IsActive ? null : SWDateTime.UTCNow;
            }
            finally
            {
                _activeSemaphore.Release();
            }
        }
    }

    public int ReSubscriptionCount
    {
        // The first send is not a resubscription: SendCount 3 reports 2, and a count of 0 or no
        // request reports 0. The setter discards the value so deserialization can assign it.
        get => Math.Max(0, (SubscribeRequest?.SendCount ?? 0) - 1);
        set { }
    }

    /// <summary>
    /// Not Backed by DTO, as a subscription actually has the functions to create the subscription requests that are then
    /// stored in a buffer awaiting send over the bosSocket.  The actual requests do not have a back-up of the requests in a buffer;
    /// however the resulting JSON for subscription/unsubscription are backed in the DTO for restarts and persistence.
    /// get the JSON to set the requests after deserialization.
    /// Can also be set after deserialization because when singleton BosSocketSubscriptionManager sees the Json as a deserialized
    /// property does the task of loading the requests with the Json.
    /// </summary>
    public BosSocketRequestBase SubscribeRequest { get; set; }

    /// <summary>
    /// Not back-up up by DTO.
    /// For reasons there same as above for the subscribe request.  UnSubscribe functionality is only required for supporting
    /// the production of an UnSubscribe JSOT to be part of the DTO.
    /// Virtually always null except after revival as part of the setter of JSON if ever revived.
    /// Will only be non null if it is time to permanently unsubscribe from a subscription.
    /// As otherwise, going into an inactive state or reactivating the subscription are virtually a string change in the property
    /// and will act to either terminate or restart the subscription without unsubscribing and going into a subscribe buffer
    /// when the socket is once again active.
    ///
    /// This is really only here to get the JSON out.  As
    /// the parent/owner giving it a request that has unsubscribe bas no other practical use at present.  It is OK.
    /// </summary>
    public BosSocketRequestBase UnSubscribeRequest { get; set; }
    
    /// <summary>
    /// True only once the subscription has been inactive for more than five seconds; always false
    /// while active.
    /// </summary>
    public bool NotActiveFor5s()
    {
        if (!_nonActiveStart.HasValue) return false;
        if (!_nonActiveStart.HasValue) return false;
        var totalSeconds = (SWDateTime.UTCNow - _nonActiveStart)?.TotalSeconds;
        if (!totalSeconds.HasValue) return false;
        return totalSeconds.Value > 5;
    }

    public TimeSpan SubscriptionTime
    {
        get
        {
            // Zero unless both timestamps are set. Example: sent at 10:00:00.000 and activated at
            // 10:00:01.250 gives 1.25 s.
            if (!(LastActivatedUTC > DateTime.MinValue) || !(LastSubscriptionSentUTC > DateTime.MinValue))
            {
                return TimeSpan.Zero;
            }

            return LastActivatedUTC - LastSubscriptionSentUTC;
        }
    }
    
    /// <summary>
    /// A backed property for sure as this is the persisted state related to knowing how to resubscribe at start up.
    /// When it is set, the subscription module should set the buffer for re-subscribing to possibly the unsubscription...
    /// Although just discussed above with the reasons for why we do not back up unsubscriptions that by definition are
    /// one-time-use after persisting (since if it needs to be resubscribed, the setting of IsActive = false is sufficient;
    /// and if the subscription should be persistently terminated, it will be removed from the subscription buffers and
    /// flow towards unsubscribing where persisting this is not much value). At any rate, the unsubscribe JSON is backed in
    /// the Dto. The resubscription must be backed by property set.
    /// </summary>
    public string SubscribeJson
    {
        get => SubscribeRequest?.Json;
        set
        {
            //This was intentionally left blank.  It is there for setting during deserialization.
        }
    }

    public string UnSubscribeJson
    {
        get => UnSubscribeRequest?.Json;
        set
        {
            //This was intentionally left blank.  It is there for setting during deserialization.
        }
    }
    #endregion

    #region UsefulProperties

    /// <summary>
    /// Starts non-null, so a new subscription counts as inactive from construction rather than from
    /// its first deactivation.
    /// </summary>
    private DateTime? _nonActiveStart = SWDateTime.UTCNow;
    /// <summary>
    /// Starts true, so a new or revived subscription reads as dirty until something outside clears
    /// it.
    /// </summary>
    public bool IsDirty { get; set; } = true;
    
    #endregion

    #region Constructor
    public BosSocketSubscriptionBase()
    {
        _dto = new BosSocketSubscriptionDTO();
        _dto.IsActive = false;
        _dto.LastActivatedUTC = DateTime.MinValue;
        _dto.LastSubscriptionSentUTC = DateTime.MinValue;
    }

    /// <summary>
    /// Uses the given DTO as is; later setter calls mutate that same instance.
    /// </summary>
    public BosSocketSubscriptionBase(BosSocketSubscriptionDTO dto)
    {
        _dto = dto;
    }
    #endregion


    #region Functionality

    /// <summary>
    /// Wraps to 1, not 0, when MessageCount reaches the cap.
    /// </summary>
    public void MessageNoticed()
    {
        MessageCount++;
        if(MessageCount >= _almostMaxInt) MessageCount = 1;
        LastMessageReceivedUTC = SWDateTime.UTCNow;
    }



    #endregion


    /// <summary>
    /// Returns a shallow copy with the derived fields filled in, so changing the result does not
    /// change this subscription's scalar state.
    /// </summary>
    public BosSocketSubscriptionDTO GetDTO()
    {
        return _dto with
        {
           ReSubscriptionCount = ReSubscriptionCount, SubscribeJson = SubscribeJson, UnSubscribeJson = UnSubscribeJson, SubscriptionTime = SubscriptionTime
        };

    }
}
