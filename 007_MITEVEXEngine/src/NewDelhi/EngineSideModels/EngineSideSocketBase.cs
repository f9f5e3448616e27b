/*
 * Wraps one server-side websocket and moves messages between it and two buffers. StartListening
 * reassembles frames into UTF-8 strings and queues them for the subclass's OnSocketMessage. Send
 * queues outgoing messages that SendInternal stamps with an id and time, serializes to JSON into a
 * preallocated buffer, optionally gzips, and writes in SocketBufferSize frames. A one-shot timer
 * re-armed every ten seconds closes the connection once no ping has arrived for 30 seconds, so
 * subclasses must refresh _lastPingReceivedUTC. Dispose marks the socket disposed and releases the
 * socket, timer and both buffers.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Engine.NewDelhi.EngineSideModels
{
    public abstract class EngineSideSocketBase : IDisposable
    {
        protected readonly BaseServicesPackage _baseServicesPackage;
        private readonly ILogger _logger;
        private readonly IBufferManager _bufferManager;
        /// <summary>
        /// Outgoing message counter stamped on each message in SendInternal; starts at 1 and wraps
        /// before reaching uint.MaxValue.
        /// </summary>
        private uint _messageId = 1;
        private WebSocket _webSocket;
        protected readonly SubWay _subWay;
        private SWBuffer<string> _incomingMessageBuffer;
        private SWBuffer<SWSocketMessageBase> _outgoingMessageBuffer;
        /// <summary>
        /// Static, so it is shared by every socket instance and only labels buffer names.
        /// </summary>
        private static int _socketNumber = 0;
        private System.Threading.Timer _pingTimer;
        private int _pingTimerDelayMS = 10000;
        /// <summary>
        /// Sized to NumberSocketOfReads * SocketBufferSize, the same limit StartListening accepts
        /// for incoming messages; serialized output larger than this is rejected.
        /// </summary>
        private byte[] _preallocatedSendingBuffer = new byte[EngineStatics.NumberSocketOfReads * EngineStatics.SocketBufferSize];
        private bool _useCompression;
        /// <summary>
        /// Allocated only when compression is enabled, with the same size as the sending buffer.
        /// </summary>
        private byte[] _preallocatedCompressionBuffer;
        protected bool _disposed;
        /// <summary>
        /// Set at construction and by subclasses on each ping; the timer closes the socket once
        /// this is more than 30 seconds old.
        /// </summary>
        protected DateTime _lastPingReceivedUTC;

        protected abstract Task OnSocketMessage(string message);

        public EngineSideSocketBase(WebSocket webSocket, bool useCompression, BaseServicesPackage baseServicesPackage, SubWay subWay)
        {
            _baseServicesPackage = baseServicesPackage;
            _logger = baseServicesPackage.Logger;
            _bufferManager = baseServicesPackage.BufferManager;
            _webSocket = webSocket;
            _subWay = subWay;

            // Both buffers are given handlers: incoming strings go to the subclass's
            // OnSocketMessage, and outgoing messages to SendInternal. The static counter advances
            // once per buffer, so each socket uses two numbers.
            _incomingMessageBuffer = _bufferManager.CreateAllItemsBuffer<string>(OnSocketMessage,
                                                           "NewDelhi Public Socket Incoming Buffer " + ++_socketNumber);
            _outgoingMessageBuffer = _bufferManager.CreateAllItemsBuffer<SWSocketMessageBase>(SendInternal,
                                                           "NewDelhi Public Socket Outgoing Buffer " + ++_socketNumber);

            // This is a one-shot timer (period Timeout.Infinite). The callback re-arms it in its finally block,
            // so checks continue every ten seconds even after an exception.
            _pingTimer = new System.Threading.Timer(new TimerCallback(PingTimerCallBack), null, _pingTimerDelayMS, Timeout.Infinite);

            // Starting the clock at construction gives a new client 30 seconds to send its first
            // ping.
            _lastPingReceivedUTC = SWDateTime.UTCNow;

            if (useCompression)
            {
                _preallocatedCompressionBuffer = new byte[EngineStatics.NumberSocketOfReads * EngineStatics.SocketBufferSize];
                _useCompression = true;
            }
        }

        /// <summary>
        /// async void because it is a timer callback, so every exception must be caught here or it
        /// would escape the timer thread.
        /// </summary>
        private async void PingTimerCallBack(object state)
        {
            try
            {
                // Only sockets that can still send a close frame are checked; in other states the
                // callback just re-arms.
                if (_webSocket.State == WebSocketState.Open || _webSocket.State == WebSocketState.CloseReceived)
                {
                    if (SWDateTime.UTCNow > _lastPingReceivedUTC.AddSeconds(30))
                    {
                        await _logger.Error(GetType().Name + " is closing because WebSocketCloseStatus: PingTimeout.", "PingTimerCallBack");

                        // CloseOutputAsync sends the close frame. The receive loop then sees the
                        // socket leave the Open state and exits.
                        await _webSocket.CloseOutputAsync(WebSocketCloseStatus.PolicyViolation, "PingTimeout", CancellationToken.None);

                        return;
                    }
                }
            }
            catch (Exception exception)
            {
                try
                {
                    await _logger.Error(exception, "PingTimerCallBack");
                }
                catch (Exception exc)
                {

                }
            }
            finally
            {
                // _pingTimer is null after Dispose, so the timer stops re-arming once the socket
                // is disposed. This finally block also runs after the early return above.
                if (_pingTimer != null)
                {
                    _pingTimer.Change(_pingTimerDelayMS, -1);
                }
            }
        }

        /// <summary>
        /// Runs until the socket leaves the Open state, a close frame arrives, a message is too
        /// large or an exception occurs. Exceptions are logged, not rethrown.
        /// </summary>
        public async Task StartListening()
        {
            try
            {
                // One buffer is reused for every message; it holds NumberSocketOfReads reads of
                // SocketBufferSize bytes each.
                var preallocatedBuffer = new byte[EngineStatics.NumberSocketOfReads * EngineStatics.SocketBufferSize];

                do
                {
                    var numberOfReads = 0;
                    var count = 0;
                    WebSocketReceiveResult result;

                    do
                    {
                        // Each read continues right after the bytes already received, and count
                        // sums the bytes actually received.
                        result = await _webSocket.ReceiveAsync(new ArraySegment<byte>(preallocatedBuffer, count, EngineStatics.SocketBufferSize), CancellationToken.None);
                        numberOfReads++;
                        count += result.Count;
                    } while (!result.EndOfMessage && numberOfReads < EngineStatics.NumberSocketOfReads);

                    // On a close frame from the client the loop replies with NormalClosure and
                    // stops, without queueing anything.
                    if (result.CloseStatus.HasValue)
                    {
                        await _webSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "NormalClosure", CancellationToken.None);

                        return;
                    }

                    // A message is accepted only if it ends within NumberSocketOfReads reads.
                    // Otherwise the whole connection is closed, not just the message dropped.
                    if (!result.EndOfMessage && numberOfReads >= EngineStatics.NumberSocketOfReads)
                    {
                        await _logger.Error(GetType().Name + " is closing because WebSocketCloseStatus: MessageTooBig.", "StartListening");

                        await _webSocket.CloseOutputAsync(WebSocketCloseStatus.MessageTooBig, "MessageTooBig", CancellationToken.None);

                        return;
                    }

                    // Only the count bytes actually received are decoded, then zeroed so the next
                    // message starts in a clean buffer.
                    var strMessage = Encoding.UTF8.GetString(preallocatedBuffer, 0, count);
                    Array.Clear(preallocatedBuffer, 0, count);
                    // Handing off to the incoming buffer lets the loop keep receiving while
                    // OnSocketMessage processes messages.
                    await _incomingMessageBuffer.Enqueue(strMessage);
                }
                while (_webSocket.State == WebSocketState.Open);
            }
            catch (System.Net.WebSockets.WebSocketException webSocketException) when (webSocketException.WebSocketErrorCode == WebSocketError.ConnectionClosedPrematurely)
            {
                await _logger.Error("Client closed the websocket connection unexpectedly: " + webSocketException.Message, "StartListening");
            }
            catch (Exception exception)
            {
                await _logger.Error(exception, "StartListening");
            }
        }

        protected async Task SendPongReply()
        {
            // A pong is not queued at all when the socket is not Open; SendInternal would drop it
            // anyway.
            if (_webSocket.State != WebSocketState.Open)
            {
                return;
            }

            var pongMessage = new SWSocketMessageBase()
            {
                PingPong = "pong"
            };

            await Send(pongMessage);
        }

        /// <summary>
        /// Sends only queue the message; all socket writes happen in SendInternal, the outgoing
        /// buffer's handler.
        /// </summary>
        public async Task Send(SWSocketMessageBase socketMessage)
        {
            if (_disposed)
            {
                return;
            }

            await _outgoingMessageBuffer.Enqueue(socketMessage);
        }

        /// <summary>
        /// Null messages and closed or disposed sockets are dropped silently.
        /// </summary>
        private async Task SendInternal(SWSocketMessageBase socketMessage)
        {
            if(socketMessage == null || Terminated())
            {
                return;
            }

            // 4294967195 is 100 below uint.MaxValue, so the post-increment below cannot overflow;
            // the counter restarts at 1.
            if(_messageId > 4294967195)
            {
                _messageId = 1;
            }

            socketMessage.MessageId = _messageId++;
            socketMessage.SendingTimeStampUTC = SWDateTime.UTCNow;
            long lengthInBytes = 0;

            // The MemoryStream wraps the fixed buffer and cannot grow, so the serialized size is
            // bounded by the buffer length.
            using (Stream memoryStream = new MemoryStream(_preallocatedSendingBuffer))
            {
                try
                {
                    using (var bsonWriter = new System.Text.Json.Utf8JsonWriter(memoryStream))
                    {
                        SWSerializer.Serialize(bsonWriter, socketMessage, socketMessage.GetType());
                        lengthInBytes = memoryStream.Position;
                    }
                }
                catch (NotSupportedException nsex)
                {
                    // Writing past the end of a fixed MemoryStream throws NotSupportedException;
                    // long.MaxValue makes the size check below reject the message.
                    lengthInBytes = long.MaxValue;
                }
            }
            
            // Oversized messages are dropped with a warning logged once, and nothing is sent to
            // the client.
            if (lengthInBytes > int.MaxValue || lengthInBytes > EngineStatics.NumberSocketOfReads * EngineStatics.SocketBufferSize)
            {
                await _logger.LogWarningMessageOnce("To protect Sandwich against memory overflow / DOS attacks, the app limits the size of data that can be received, before considering it spam. That limit has been reached from the sending side and the client side of Sandwich will not receive this message. Please report an error through the app.", null);

                return;
            }

            var intLengthWritten = Convert.ToInt32(lengthInBytes);
            var bufferToSend = _preallocatedSendingBuffer;
            var finalLength = intLengthWritten;

            if (_useCompression)
            {
                using (var outStream = new MemoryStream(_preallocatedCompressionBuffer))
                {
                    // leaveOpen is true, so disposing the GZipStream flushes the compressed data
                    // while outStream stays usable for reading Position.
                    using (var gZipStream = new GZipStream(outStream,
                        CompressionLevel.Optimal, true))
                    {
                        gZipStream.Write(_preallocatedSendingBuffer, 0, intLengthWritten);
                    }
                    finalLength = Convert.ToInt32(outStream.Position);
                }

                bufferToSend = _preallocatedCompressionBuffer;
            }

            // For example, with SocketBufferSize 4 and 10 bytes, numberOfSends is 1 + 10/4 = 3
            // with amounts 4, 4 and 2. With exactly 8 bytes it is still 3, and the last frame
            // carries 0 bytes and only marks the end of the message.
            var numberOfSends = 1 + finalLength / EngineStatics.SocketBufferSize;

            for (var i = 0; i < numberOfSends; i++)
            {
                // Checked before each frame so a socket that closes or is disposed mid-message
                // stops the remaining frames.
                if (Terminated())
                {
                    break;
                }

                var endOfMessage = i == numberOfSends - 1;
                var amount = endOfMessage ? finalLength % EngineStatics.SocketBufferSize : EngineStatics.SocketBufferSize;
                var messageSegment = new ArraySegment<byte>(bufferToSend, i * EngineStatics.SocketBufferSize, amount);
                // Compressed payloads are binary; uncompressed JSON is sent as text frames.
                var messageType = _useCompression ? WebSocketMessageType.Binary : WebSocketMessageType.Text;
                await _webSocket.SendAsync(messageSegment, messageType, endOfMessage, CancellationToken.None);
            }

            // Both buffers are fields reused by every send, so only the range just written is
            // zeroed for the next message.
            Array.Clear(_preallocatedSendingBuffer, 0, intLengthWritten);

            if (_useCompression)
            {
                Array.Clear(_preallocatedCompressionBuffer, 0, finalLength);
            }
        }

        /// <summary>
        /// A socket counts as terminated once disposed or in any state but Open.
        /// </summary>
        private bool Terminated()
        {
            return _disposed || _webSocket.State != WebSocketState.Open;
        }

        /// <summary>
        /// Reads sm.SubscriptionRequest.BobId, so sm must carry a subscription request; the error
        /// is both logged and queued to the client.
        /// </summary>
        public async Task LogErrorMessageAndSendToClient(string message
                                                , SWSocketMessageBase sm)
        {
            _logger?.Error(message, "LogErrorMessageAndSendToClient");
            await CreateErrorMessageAndSendItBack(sm.MessageId, message, sm.SubscriptionRequest.BobId);
        }

        /// <summary>
        /// Builds an ErrorResponse tied to the client's original message id and queues it like any
        /// other message, so it gets its own MessageId when sent. BobId and APIKeyUniqueId are set
        /// only when supplied.
        /// </summary>
        public async Task CreateErrorMessageAndSendItBack(uint originalMessageId, string message,
                                                        int? bobId = null, string apiKeyUniqueId = "")
        {
            var errorResponse = new ErrorResponse();
            if (bobId.HasValue)
            {
                errorResponse.BobId = bobId;
            }
            
            if (!string.IsNullOrEmpty(apiKeyUniqueId))
            {
                errorResponse.APIKeyUniqueId = apiKeyUniqueId;
            }

            errorResponse.OriginalMessageId = originalMessageId;
            errorResponse.Message = message;

            var sm = new SWSocketMessageBase();
            sm.ErrorResponse = errorResponse;

            await Send(sm);
        }

        /// <summary>
        /// _disposed is set first so Send and SendInternal stop at once. The timer is nulled so a
        /// running callback's finally block does not re-arm it. Then both buffers are handed back
        /// to the buffer manager.
        /// </summary>
        public virtual void Dispose()
        {
            _disposed = true;

            if (_webSocket != null)
            {
                _webSocket.Dispose();
                _webSocket = null;
            }

            if (_pingTimer != null)
            {
                _pingTimer.Dispose();
                _pingTimer = null;
            }

            _bufferManager.DisposeOfBuffer(_incomingMessageBuffer);
            _bufferManager.DisposeOfBuffer(_outgoingMessageBuffer);
        }
    }
}
