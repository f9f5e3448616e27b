/*
 * Writes items of a subclass-defined type to a log file of their own, one line per item, and keeps
 * the newest 100 in memory. LogItem only puts an item on a buffer; the buffer later calls
 * WriteLog, which queues the item, has the subclass format it and writes it through a log4net
 * rolling-file appender. At construction the existing file can be read back into the queue through
 * the subclass parser. Dispose shuts down the named repository and releases the buffer.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Repository;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.Logging;

public abstract class FilePerProcessLogger<T> : IFilePerProcessLogger<T>
{
    protected const string dateFormat = "yyyy-MM-dd HH:mm:ss,fff";
    
    private readonly MITEVEX.Models.Interfaces.ILogger _logger;
    private readonly IBufferManager _bufferManager;
    private SWBuffer<InternalLogPoco> _logBuffer;
    
    private ILog? _log;
    private ILoggerRepository _loggerRepository;
    
    private string _fullFilePath;
    protected const int QueueSize = 100;
    private ConcurrentQueue<T> _logQueue = new();
    
    /// <summary>
    /// Copies the queue into a new list, oldest first.
    /// </summary>
    public List<T> RecentLogItems => _logQueue.ToList();
    public class InternalLogPoco
    {
        public T LogItem { get; init; }
        public LoggerLevel Level { get; init; }
    }
    
    public FilePerProcessLogger(IBufferManager bufferManager, MITEVEX.Models.Interfaces.ILogger logger, string fullFilePath, string loggerName, bool readHistory = true)
    {
        _logger = logger;
        _bufferManager = bufferManager;
        
        // "trades" becomes "trades.log", while "trades.log" stays as is; this path is used both
        // for reading history and for the appender.
        if (!fullFilePath.EndsWith(".log"))
        {
            fullFilePath += ".log";
        }
        
        _fullFilePath = fullFilePath;

        // TryReadInLogs is not awaited, but its success path has no await, so the history is
        // already queued when the constructor goes on.
        if (readHistory)
        {
            TryReadInLogs(_fullFilePath);
        }

        EnsureLoggerRepositoryIsCreated(fullFilePath, loggerName);

        _log = LogManager.GetLogger(_loggerRepository.Name, loggerName);
        
        // Created last because its callback, WriteLog, needs _log.
        _logBuffer = _bufferManager.CreateAllItemsBuffer<InternalLogPoco>(WriteLog, "FilePerProcessLogger|" + loggerName);
    }

    /// <summary>
    /// Reuses a repository named after loggerName if one exists with appenders, configures it again
    /// if it was shut down, otherwise creates one with a single rolling-file appender. GetRepository
    /// throws LogException for an unknown name, and that falls through to creation.
    /// </summary>
    private void EnsureLoggerRepositoryIsCreated(string fullFilePath, string loggerName)
    {
        if (_loggerRepository != null)
        {
            return;
        }
        
        ILoggerRepository? existing = null;
        try
        {
            existing = LogManager.GetRepository(loggerName);
            
            if (existing != null && existing.GetAppenders().Length > 0)
            {
                _loggerRepository = existing;
                return;
            }
        }
        catch (LogException)
        {
            
        }
        
        var repository = existing ?? LogManager.CreateRepository(loggerName);
        
        // Only the message and a newline are written, so each file line is exactly what
        // CreateLogLine produced, which ConstructLogItemPoco reads back.
        var patternLayout = new log4net.Layout.PatternLayout
        {
            ConversionPattern = "%message%newline"
        };
        patternLayout.ActivateOptions();
        
        // Appends to an existing file and rolls it over past 20MB, keeping up to 10 backups, while
        // the active file keeps the name fullFilePath.
        var roller = new RollingFileAppender
        {
            Layout = patternLayout,
            File = fullFilePath,
            AppendToFile = true,
            MaxSizeRollBackups = 10,
            MaximumFileSize = "20MB",
            StaticLogFileName = true
        };
        roller.ActivateOptions();

        BasicConfigurator.Configure(repository, roller);

        _loggerRepository = repository;
    }
    
    private Task WriteLog(InternalLogPoco internalLogPoco)
    {
        Enqueue(internalLogPoco.LogItem);

        var logLine = CreateLogLine(internalLogPoco.LogItem);
            
        // handle newlines gracefully as log4net can't handle them.
        logLine = logLine.Replace(Environment.NewLine ?? "", "!!NEWLINE!!");
        // The platform newline is replaced first, so a\r\nb on Windows becomes a!!NEWLINE!!b with
        // one marker, not two; the calls after it catch a lone \n or \r.
        logLine = logLine.Replace("\n", "!!NEWLINE!!");
        logLine = logLine.Replace("\r", "!!NEWLINE!!");
        
        // write the log
        switch (internalLogPoco.Level)
        {
            // Any other level writes nothing, though the item is already in the in-memory queue.
            case LoggerLevel.Debug:
                _log.Debug(logLine);
                break;
            case LoggerLevel.Info:
                _log.Info(logLine);
                break;
            case LoggerLevel.Warn:
                _log.Warn(logLine);
                break;
            case LoggerLevel.Error:
                _log.Error(logLine);
                break;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// If reading or parsing throws, the file is renamed to fullFilePath_backup, replacing any
    /// earlier backup; a failed rename is logged as well.
    /// </summary>
    private async Task TryReadInLogs(string fullFilePath)
    {
        try
        {
            // Using StreamReader to allow for write safety.
            if (File.Exists(fullFilePath))
            {
                var lines = WriteSafeReadAllLines(fullFilePath);

                foreach (var line in lines)
                {
                    var logLine = line.Replace("\"!!NEWLINE!!\"", Environment.NewLine);
                    var logItem = ConstructLogItemPoco(logLine);
                    Enqueue(logItem);
                }
            }
        }
        catch (Exception ex)
        {
            try
            {
                await _logger.Error($"Failed to read in historical logs. The file will be renamed to {fullFilePath}_backup so that a new one can be created. Ex: {ex}");
                
                File.Move(fullFilePath, fullFilePath + "_backup", true);
            }
            catch (Exception ex2)
            {
                await _logger.Error($"Failed to move backup file. Ex: {ex2}");
            }
        }
    }

    /// <summary>
    /// Parses the whole file rather than only the recent items, and catches nothing, so a missing
    /// file or an unparsable line throws to the caller.
    /// </summary>
    public Task<List<T>> GetFullLogHistory()
    {
        var ts = new List<T>();
        
        var lines = WriteSafeReadAllLines(_fullFilePath);

        foreach (var line in lines)
        {
            var logLine = line.Replace("\"!!NEWLINE!!\"", Environment.NewLine);
            var logItem = ConstructLogItemPoco(logLine);
            ts.Add(logItem);
        }
        
        return Task.FromResult(ts);
    }

    /// <summary>
    /// FileShare.ReadWrite lets the file be read while the appender has it open for writing.
    /// </summary>
    public string[] WriteSafeReadAllLines(string path)
    {
        using var csv = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        using var sr = new StreamReader(csv);
        List<string> file = new List<string>();
        while (!sr.EndOfStream)
        {
            file.Add(sr.ReadLine());
        }

        return file.ToArray();
    }

    /// <summary>
    /// Only queues the item; WriteLog does the work later.
    /// </summary>
    public Task LogItem(T logItem, LoggerLevel level)
    {
        return _logBuffer.Enqueue(new InternalLogPoco
        {
            LogItem = logItem,
            Level = level
        });
    }
    
    /// <summary>
    /// The repository is found by loggerName, so shutting it down also affects other instances
    /// created with that name.
    /// </summary>
    public void Dispose()
    {
        try
        {
            if (_loggerRepository != null)
            {
                LogManager.ShutdownRepository(_loggerRepository.Name);
            }

            _bufferManager.DisposeOfBuffer(_logBuffer);
        }
        catch (LogException)
        {
        }
    }

    protected abstract T ConstructLogItemPoco(string logLine);

    protected abstract string CreateLogLine(T logItem);

    /// <summary>
    /// Keeps at most QueueSize items, so the 101st pushes out the oldest, then hands the item to
    /// the subclass hook; used for live and history items alike.
    /// </summary>
    protected void Enqueue(T logEventArgs)
    {
        _logQueue.Enqueue(logEventArgs);

        while (_logQueue.Count > QueueSize) _logQueue.TryDequeue(out _);
        
        InternalEnqueue(logEventArgs);
    }
    
    protected abstract void InternalEnqueue(T logEventArgs);
}
