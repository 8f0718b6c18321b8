/*
 * Each new LogManager replaces the shared static logger that GetLogger returns, which is null
 * until one is constructed.
 */
namespace BkLogger
{
    public class LogManager
    {
        private static ILog _logger;

        public LogManager()
        {
            _logger = new ILog();
            _logger.Create();
        }

        public static ILog GetLogger()
        {
            return _logger;
        }
    }
}
