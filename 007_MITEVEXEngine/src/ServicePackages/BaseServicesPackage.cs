/*
 * Holds the logger, online monitor and buffer manager that the derived service packages share. All
 * three are set once through the constructor and are read-only afterwards.
 */
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.ServicePackages;

public class BaseServicesPackage
{
    public ILogger Logger { get; }
    public OnlineMonitor OnlineMonitor { get; }
    public IBufferManager BufferManager { get; }

    public BaseServicesPackage(ILogger logger, OnlineMonitor onlineMonitor, IBufferManager bufferManager)
    {
        Logger = logger;
        OnlineMonitor = onlineMonitor;
        BufferManager = bufferManager;
    }
}
