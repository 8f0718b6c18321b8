namespace BkLogger
{
    public static class Logger
    {
        /// <summary>
        /// The one logger of LogManager. Its constructor runs Create, which sets the log file, so
        /// the logger is usable from the first call.
        /// </summary>
        public static ILog Instance
        {
            get
            {
                if (LogManager.GetLogger() == null)
                {
                    new LogManager();
                }
                return LogManager.GetLogger();
            }
        }
    }
}
