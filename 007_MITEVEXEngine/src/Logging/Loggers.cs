/*
 * Groups the application logger with the public and private REST loggers and records itself as the
 * static Instance. One constructor builds all three, passing the buffer manager only to the REST
 * loggers, so its Logger still needs InjectCircularDependencies before buffering starts; the other
 * takes ready-made instances.
 */
using ConcurrentCollections;
using Microsoft.Extensions.Logging;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.Logging
{
    public class Loggers
    {
        public Logger Logger { get; private set; }

        public RestLogger PublicRestLogger { get; private set; }

        public RestLogger PrivateRestLogger { get; private set; }

        /// <summary>
        /// The Loggers the program created last; the UI logs through it.
        /// </summary>
        public static Loggers Instance { get; private set; }

        /// <summary>
        /// Both properties return the same Logger instance.
        /// </summary>
        public Logger LoggerSync => Logger;

        public Logger LoggerAsync => Logger;
        
        public Loggers(IBufferManager bufferManager)
        {
            Instance = this;
            Logger = new Logger();
            PublicRestLogger = new PublicRestLogger(bufferManager);
            PrivateRestLogger = new PrivateRestLogger(bufferManager);
        }

        public Loggers(Logger logger, PublicRestLogger publicRestLogger, PrivateRestLogger privateRestLogger)
        {
            Instance = this;
            Logger = logger;
            PublicRestLogger = publicRestLogger;
            PrivateRestLogger = privateRestLogger;
        }
    }
}
