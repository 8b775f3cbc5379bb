/*
 * Four levels, debug through error, valued 0 to 3 in order.
 */
namespace drataVio.core
{
    public static class Log
    {
        public enum LogLevel
        {
            debug,
            info,
            warn,
            error
        }
    }
}
