using System;

namespace MelraDex.Core
{
    /// <summary>
    /// Writes errors to the standard error stream, which the web host keeps in its log.
    /// </summary>
    public static class Log
    {
        public static void Error(string message)
        {
            Console.Error.WriteLine(DateTime.UtcNow.ToString("o") + " ERROR " + message);
        }

        public static void Error(Exception exception)
        {
            Error(exception.ToString());
        }
    }
}
