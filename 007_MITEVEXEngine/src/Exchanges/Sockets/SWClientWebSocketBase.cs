/*
 * Wraps a ClientWebSocket for subclasses that handle the exchange-specific messages. ConnectAsync
 * opens the socket with a timeout and starts a background receive loop. That loop reassembles each
 * message into a preallocated buffer and passes it to the abstract text or binary handler. The
 * send methods split payloads into chunks of EngineStatics.SocketBufferSize. One
 * CancellationTokenSource per underlying client cancels any pending connect, send, receive or
 * close when Dispose runs. RecreateSocket swaps in a fresh client and token source, so a closed or
 * aborted socket can connect again. OnConnected and OnClosed report the transitions tracked by the
 * private connected flag.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Models.Interfaces;
using System;
using System.Net.WebSockets;
using System.Text;

namespace MITEVEX.Engine.Exchanges.Sockets;

public abstract class SWClientWebSocketBase : IDisposable
{
    #region FaceProperties
    public ILogger Logger { get; }
    /// <summary>
    /// Null-safe, so after Dispose clears the client this simply reads false.
    /// </summary>
    public bool IsOpen => _client?.State == WebSocketState.Open;

    /// <summary>
    /// Needs both a completed ConnectAsync and a socket still in the Open state.
    /// </summary>
    public bool IsConnected => _isConnected && IsOpen;
    #endregion

    #region IntraProperties
    /// <summary>
    /// Fully anticipate fine tuning this once we see connection times.
    /// </summary>
    private TimeSpan _connectionTimeout = TimeSpan.FromSeconds(10);
    private ClientWebSocket _client;
    private CancellationTokenSource _disposalCts;
    private bool _disposing = false;
    private bool _isConnected;

    /// <summary>
    /// Sized NumberSocketOfReads times SocketBufferSize, which is the largest message the receive
    /// loop can hold. It is reused for every message.
    /// </summary>
    private byte[] _preAllocatedReceiveBuffer;
    /// <summary>
    /// Required only when EngineStatics.ClientSide is true. RecreateSocket then uses it for server
    /// certificate validation.
    /// </summary>
    private ClientCertificateManager? _certificateManager;
    #endregion

    #region Constructor
    public SWClientWebSocketBase(ExchangeServicePackage exchangeServicePackage, ClientCertificateManager? certificateManager)
    {
        _certificateManager = certificateManager;
        _exchangeServicePackage = exchangeServicePackage;
        Logger = exchangeServicePackage.Logger;
        //Don't have a sense at the moment whether _preAllocatedReceiveBuffer is a practical benefit;  SWBuffer from the article below may be useful if the performance
        //bump warrants it; preallocating this by itself should provide a decent enough opportunity not to waste memory so much.
        // https://stackoverflow.com/questions/14511618/clientwebsocket-receiveasync-with-memory-stream
        _preAllocatedReceiveBuffer = new byte[EngineStatics.NumberSocketOfReads * EngineStatics.SocketBufferSize];
        // Runs after the certificate manager is assigned because RecreateSocket reads it. Its
        // internal Dispose call finds null fields here and does nothing to them.
        RecreateSocket();
    }
    #endregion

    #region Abstract

    protected ExchangeServicePackage _exchangeServicePackage;

    protected abstract Task OnMessageReceived(string message);
    protected abstract Task OnDataReceived(byte[] data);
    protected abstract Task OnClosed();
    protected abstract Task OnConnected();
    #endregion
    #region Functionality

    public async Task ConnectAsync(Uri serverUri, Dictionary<string, string>? customHeaderItems = null)
    {
        try
        {
            // After Dispose, calls return quietly until RecreateSocket resets the flag.
            if (_disposing) return;
            // A ClientWebSocket cannot be reopened once aborted, closed or after receiving a
            // close, so a new instance is built first.
            if (IsInTerminalState())
            {
                RecreateSocket();
            }
            // Headers must be set before the handshake. They are applied to the new client when
            // one was just recreated.
            if (customHeaderItems != null) SetCustomHeaderItems(customHeaderItems);
            // An already open socket makes the call a no-op, so repeated connects do not start a
            // second receive loop.
            if (_client.State != WebSocketState.Open)
            {
                // The connect ends after ten seconds or on Dispose, whichever comes first.
                using var connectionCts = new CancellationTokenSource(_connectionTimeout);
                using var linkedCts =
                    CancellationTokenSource.CreateLinkedTokenSource(_disposalCts.Token, connectionCts.Token);
                await _client.ConnectAsync(serverUri, linkedCts.Token);
                // Set before the listener starts so the loop's finally block sees a live
                // connection and reports OnClosed when it ends.
                _isConnected = true;
                StartListening();
                // The listener is already running, so messages can reach the handlers before
                // OnConnected finishes.
                await OnConnected();
            }
        }
        catch (TaskCanceledException)
        {
            // Cancellation caused by Dispose is swallowed. Any other cancellation reaches the
            // caller.
            if (!_disposing) throw;
        }


    }

    public async Task SendTextAsync(string message)
    {
        try
        {
            if (_disposing) return;
            if (_client.State != WebSocketState.Open)
            {
                throw new InvalidOperationException("Connection is not open.");
            }

            var buffer = Encoding.UTF8.GetBytes(message);
            var totalLength = buffer.Length;

            // Ceiling division. With a chunk size of 4096, a 10000-byte message gives 3 chunks of
            // 4096, 4096 and 1808 bytes. An empty string gives 0 chunks, so nothing is sent.
            var numberOfChunks = (totalLength + EngineStatics.SocketBufferSize - 1) / EngineStatics.SocketBufferSize;
            for (int i = 0; i < numberOfChunks; i++)
            {
                var offset = i * EngineStatics.SocketBufferSize;
                //The 125 or so bytes that are undone might make a difference; probably should read the machine limits
                var length = Math.Min(EngineStatics.SocketBufferSize, totalLength - offset);
                // Only the final chunk sets EndOfMessage, so the peer receives one message.
                var isEndOfMessage = (i == numberOfChunks - 1);
                await _client.SendAsync(new ArraySegment<byte>(buffer, offset, length), WebSocketMessageType.Text,
                    isEndOfMessage, _disposalCts.Token);
            }
        }
        catch (TaskCanceledException)
        {
            if (!_disposing) throw;
        }
    }

    public async Task SendBinaryAsync(byte[] data)
    {
        try
        {
            // Unlike SendTextAsync there is no disposing check before reaching the client.
            if (_client.State != WebSocketState.Open)
            {
                throw new InvalidOperationException("Connection is not open.");
            }

            var totalLength = data.Length;

            // Same chunking arithmetic as SendTextAsync, framed as binary.
            var numberOfChunks = (totalLength + EngineStatics.SocketBufferSize - 1) / EngineStatics.SocketBufferSize;
            for (int i = 0; i < numberOfChunks; i++)
            {
                var offset = i * EngineStatics.SocketBufferSize;
                //The 125 or so bytes that are undone might make a difference; probably should read the machine limits
                var length = Math.Min(EngineStatics.SocketBufferSize, totalLength - offset);
                var isEndOfMessage = (i == numberOfChunks - 1);
                await _client.SendAsync(new ArraySegment<byte>(data, offset, length), WebSocketMessageType.Binary,
                    isEndOfMessage, _disposalCts.Token);
            }
        }
        catch (TaskCanceledException)
        {
            if (!_disposing) throw;
        }
    }

    public async Task CloseAsync(WebSocketCloseStatus status = WebSocketCloseStatus.NormalClosure,
        string statusDescription = "Closing")
    {
        try

        {
            try
            {
                // The close handshake is sent only from Open. In CloseReceived or other states the
                // call skips straight to cleanup.
                if (_client.State == WebSocketState.Open) await _client.CloseAsync(status, statusDescription, _disposalCts.Token);
            }
            catch (TaskCanceledException)
            {
                if (!_disposing) throw;
            }
            
        }
        finally
        {
            // Clearing the flag before OnClosed stops the receive loop's finally from raising
            // OnClosed a second time. The finally here runs even if closing throws.
            _isConnected = false; 
            await OnClosed();
        }

    }
    #endregion

    #region IntraFunctionality
    protected void RecreateSocket()
    {
        // Cancels the old token, which ends any receive loop still running on the previous client.
        Dispose();
        _client = new ClientWebSocket();
        _isConnected = false;
        // Client-side builds refuse to connect without a certificate manager.
        if (EngineStatics.ClientSide)
        {
            if (_certificateManager == null)
                throw new Exception(
                    "Certificate manager is required client side for server certificate pinning.");
#pragma warning disable CA2000
            _client.Options.RemoteCertificateValidationCallback = _certificateManager.GetWebsocketRemoteCertificateValidationCallback();
#pragma warning restore CA2000
        }
        // A new token source and a reset disposing flag make the object usable again after
        // Dispose.
        _disposalCts = new CancellationTokenSource();
        _disposing = false;
    }

    private void SetCustomHeaderItems(Dictionary<string, string> customHeaderItems)
    {
        foreach (var (key, value) in customHeaderItems)
        {
            _client.Options.SetRequestHeader(key, value);
        }
    }

    private void StartListening()
    {
        //Although it is hard to see any realistic way this could be an issue...if an exception is raised in the code barring implementation problems below,
        //it will end and won't be available for examination.  It is not known whether this will ultimately cause memory leaks and or it is good practice for
        //debugging to wrap up in a Task.Run the innards.
        _ = Task.Run(async () =>
        {
            try
            {
                // The loop runs until the socket leaves Open or Dispose cancels the token.
                while (_client.State == WebSocketState.Open && !_disposalCts.Token.IsCancellationRequested)
                {
                    var bytesRead = 0;
                    var numberOfReads = 0;
                    WebSocketReceiveResult receiveResult;
                    do
                    {
                        // Each read writes at offset bytesRead with room for SocketBufferSize
                        // bytes. After k reads bytesRead is at most k times that size, so the next
                        // segment always fits the buffer.
                        receiveResult = await _client.ReceiveAsync(new ArraySegment<byte>(_preAllocatedReceiveBuffer,
                                bytesRead, EngineStatics.SocketBufferSize),
                            _disposalCts.Token);
                        numberOfReads++;
                        bytesRead += receiveResult.Count;
                    } while (!receiveResult.EndOfMessage && numberOfReads < EngineStatics.NumberSocketOfReads);

                    // A close frame from the peer triggers the local close handshake and ends the
                    // loop.
                    if (receiveResult.MessageType == WebSocketMessageType.Close)
                    {
                        await CloseAsync();
                        break;
                    }

                    // Hitting the read cap before the message ends closes with MessageTooBig; the
                    // partial data is still handed on below before the loop checks the state again.
                    if (!receiveResult.EndOfMessage && numberOfReads >= EngineStatics.NumberSocketOfReads)
                    {
                        await CloseAsync(WebSocketCloseStatus.MessageTooBig, "MessageTooBig");
                        await Logger.Warn(GetType().Name + " is closing because WebSocketCloseStatus: MessageTooBig.");
                    }

                    // Decodes only the bytes of this message from the shared buffer.
                    if (receiveResult.MessageType == WebSocketMessageType.Text)
                    {
                        var message = Encoding.UTF8.GetString(_preAllocatedReceiveBuffer, 0, bytesRead);
                        await OnMessageReceived(message);
                    }
                    else if (receiveResult.MessageType == WebSocketMessageType.Binary)
                    {
                        // Copies into a new array so the handler keeps data that the next message
                        // cannot overwrite.
                        var data = new byte[bytesRead];
                        Buffer.BlockCopy(_preAllocatedReceiveBuffer, 0, data, 0, bytesRead);
                        await OnDataReceived(data);
                    }

                    // Clears only the bytes this message used. The next receive starts only after
                    // the handler returns.
                    Array.Clear(_preAllocatedReceiveBuffer, 0, bytesRead);
                }
            }
            catch (TaskCanceledException)
            {
                //Don't see a way to close in a terminal statewit a catch-all exception otherwise for the socket.
            }
            catch (Exception ex)
            {
                // A failure ends the loop. The socket stays down until ConnectAsync is called
                // again.
                await LogExceptionSafely(ex);
            }
            finally
            {
                try
                {
                    // OnClosed is raised here only if CloseAsync has not already done so.
                    if (_isConnected)
                    {
                        _isConnected = false;
                        await OnClosed();
                    }
                }
                catch (Exception ex)
                {
                    await LogExceptionSafely(ex);
                }
            }
        });
    }

    private async Task LogExceptionSafely(Exception ex)
    {
        try
        {
            // A peer dropping the connection without a close handshake is treated as an ordinary
            // disconnect and not logged.
            if (ex is WebSocketException wsEx && wsEx.WebSocketErrorCode == WebSocketError.ConnectionClosedPrematurely)
            {
                return;
            }

            await Logger.Error(ex, nameof(LogExceptionSafely));
        }
        catch (Exception)
        {
            // ignored
        }
    }

    private bool IsInTerminalState()
    {
        // CloseReceived counts as terminal, so ConnectAsync builds a new client rather than
        // reusing a half-closed one.
        return _client.State == WebSocketState.Aborted || _client.State == WebSocketState.Closed || _client.State == WebSocketState.CloseReceived;
    }

    public void Dispose()
    {
        // Setting the flag before cancelling lets the operations interrupted by the cancel swallow
        // their TaskCanceledException.
        _disposing = true;
        _disposalCts?.Cancel();
        _client?.Dispose();
        _disposalCts?.Dispose();
        // Nulling both fields makes a second Dispose a no-op through the null-conditional calls.
        _client = null;
        _disposalCts = null;
    }
    #endregion
}
