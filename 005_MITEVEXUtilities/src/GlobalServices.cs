/*
 * Keeps a process-wide ILogger taken from a service provider. Initialize has to run once before
 * Logger is read, because Logger throws until it has.
 */
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Utilities
{
    public class GlobalServices
    {
        private static bool _hasBeenInitialize;
        private static ILogger? _logger;

        /// <summary>
        /// This throws if the provider has no ILogger. When that happens the class stays
        /// uninitialized and any earlier logger is kept.
        /// </summary>
        public static void Initialize(IServiceProvider serviceProvider)
        {
            var logger = serviceProvider.GetService(typeof(ILogger)) as ILogger;
            if (logger is null) throw new Exception("ILogger registered with the service provider");
            _logger = logger;
            _hasBeenInitialize = true;
        }

        /// <summary>
        /// There are two guards: the initialization flag, and then a null check on the stored
        /// logger.
        /// </summary>
        public static ILogger Logger
        {
            get
            {
                ThrowExceptionIfNotInitialized();
                if (_logger is null) throw new Exception("ILogger has not been set");
                return _logger;
            }
        }

        protected static void ThrowExceptionIfNotInitialized()
        {
            if (!_hasBeenInitialize)
                throw new Exception("Initialize must be called before accessing and properties");
        }
    }
}
