using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using dk.gov.oiosi.exception;

namespace dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener
{
    /// <summary>
    /// Polls its directory once a second. Each file is read with the reader and handed to
    /// FoundMessageEvent; once the handlers have taken it, the file is removed. A file that fails is
    /// reported through ExceptionThrown, left in place and not tried again until it changes.
    /// </summary>
    public class TimedFileListener<T> : IFileListener<T>
    {
        private const int IntervalInMilliseconds = 1000;

        private readonly IDocumentReader<T> _reader;
        private readonly TimedFileListenerConfiguration _configuration;
        private readonly object _lock = new object();
        private readonly object _pollLock = new object();

        // Files that failed, with the time they were last written when they failed.
        private readonly Dictionary<string, DateTime> _failedFiles = new Dictionary<string, DateTime>();
        private Timer _timer;

        public event FoundMessageEventHandler<T> FoundMessageEvent;
        public event AsyncExceptionThrownHandler ExceptionThrown;

        public TimedFileListener(IDocumentReader<T> reader, TimedFileListenerConfiguration configuration)
        {
            _reader = reader;
            _configuration = configuration;
        }

        public void Start()
        {
            lock (_lock)
            {
                if (_timer == null)
                {
                    _timer = new Timer(OnTimer, null, 0, Timeout.Infinite);
                }
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        private void OnTimer(object state)
        {
            // Polls never overlap, also not across a Stop and Start; Stop does not wait for a
            // running poll, whose handlers may be waiting for the thread that calls Stop.
            if (Monitor.TryEnter(_pollLock))
            {
                try
                {
                    Poll();
                }
                finally
                {
                    Monitor.Exit(_pollLock);
                }
            }

            lock (_lock)
            {
                _timer?.Change(IntervalInMilliseconds, Timeout.Infinite);
            }
        }

        private void Poll()
        {
            FileInfo[] files;
            try
            {
                files = _configuration.ListenDirectory.GetFiles().OrderBy(file => file.Name, StringComparer.Ordinal).ToArray();
            }
            catch (Exception exc)
            {
                ExceptionThrown?.Invoke(this, exc);
                return;
            }

            foreach (FileInfo file in files)
            {
                if (_failedFiles.TryGetValue(file.FullName, out DateTime failedWriteTime) && failedWriteTime == file.LastWriteTimeUtc)
                {
                    continue;
                }

                try
                {
                    T metadata = _reader.Read(file, out XmlDocument document);
                    FoundMessageEvent?.Invoke(metadata, document);
                    file.Delete();
                    _failedFiles.Remove(file.FullName);
                }
                catch (Exception exc)
                {
                    _failedFiles[file.FullName] = file.LastWriteTimeUtc;
                    ExceptionThrown?.Invoke(this, exc);
                }
            }
        }
    }
}
