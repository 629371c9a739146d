using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;


namespace dk.zenlalin.common
{
    public static class ZenlalinLogger
    {
        public static readonly string LoggingDirectory;
        private static readonly Random random;

        static ZenlalinLogger()
        {
            LoggingDirectory = Environment.ExpandEnvironmentVariables(@"%APPDATA%\NemHandel\Log");
            random = new Random();

            if (!Directory.Exists(LoggingDirectory))
            {
                Directory.CreateDirectory(LoggingDirectory);
            }

            // Cleanup runs in the background the first time any member is used, so that first
            // access does not wait on deleting files.
            Task.Run(() => CleanupOldLog());
        }

        public static void WriteFile(
           string prefix,
           IEnumerable<string> messages)
        {
            var messageString = string.Join(Environment.NewLine + Environment.NewLine + "--------------------------------" + Environment.NewLine + Environment.NewLine, messages);

            // The millisecond timestamp keeps names in time order, and the random suffix keeps two
            // writes with the same prefix in one millisecond from landing in the same file. Random is
            // not thread-safe, and the cleanup task writes beside the callers.
            int suffix;
            lock (random) suffix = random.Next();
            File.AppendAllText(Path.Combine(LoggingDirectory, $"{DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()}-{prefix}-{suffix}.log"), messageString);
        }

        private static void CleanupOldLog()
        {
            // Files whose last write is more than thirty days before now, in UTC, are deleted.
            var oldestWriteTime = DateTime.UtcNow - TimeSpan.FromDays(30);

            var filesToDelete = Directory.GetFiles(LoggingDirectory)
                .Where(file => File.GetLastWriteTimeUtc(file) < oldestWriteTime)
                .ToList()
                .AsReadOnly();

            foreach (var file in filesToDelete)
            {
                File.Delete(file);
            }

            // The cleanup report is written only when something was deleted, so an empty run
            // leaves no log file.
            if (filesToDelete.Count > 0)
            {
                WriteFile(
                    "logger-cleanup",
                    new[] { "Deleted old log files:" }.Concat(filesToDelete));
            }
        }
    }
}
