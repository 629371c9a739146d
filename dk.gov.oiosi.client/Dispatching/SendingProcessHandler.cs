namespace dk.gov.oiosi.client.Dispatching
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using dk.gov.oiosi.client.configuration;
    using dk.gov.oiosi.client.MessageStore.PersistentStore;
    using dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem;
    using dk.gov.oiosi.client.MessageStore.RASP;
    using dk.gov.oiosi.communication;

    /// <summary>
    /// Runs one SendingProcess per message in the sending group and moves the message as the
    /// process ends: Completed to the signed group, Returned to the returned group; a hibernated
    /// message stays in the sending group and goes on at the next Start. The metadata is saved
    /// through the store on every state change.
    /// </summary>
    public class SendingProcessHandler : ISendingProcessHandler
    {
        /// <summary>
        /// How long Stop waits for the hibernating processes to end.
        /// </summary>
        private static readonly TimeSpan StopTimeout = TimeSpan.FromSeconds(30);

        private readonly IMessageStore<IFileSystemMetadata<RaspMetadata>> innerStore;
        private readonly string sendingGroup;
        private readonly string signedGroup;
        private readonly string returnedGroup;
        private readonly NagScreenEncounteredHandler nagScreenEncounteredHandler;

        // The running processes by message id; a process leaves when it ends.
        private readonly Dictionary<Guid, SendingProcess> processes = new Dictionary<Guid, SendingProcess>();

        public SendingProcessHandler(IMessageStore<IFileSystemMetadata<RaspMetadata>> innerStore, string sendingGroup,
            string signedGroup, string returnedGroup, NagScreenEncounteredHandler nagScreenEncounteredHandler)
        {
            this.innerStore = innerStore;
            this.sendingGroup = sendingGroup;
            this.signedGroup = signedGroup;
            this.returnedGroup = returnedGroup;
            this.nagScreenEncounteredHandler = nagScreenEncounteredHandler;
        }

        public void Start()
        {
            foreach (IFileSystemMetadata<RaspMetadata> metadata in this.innerStore.GetMessages(candidate => candidate.Group == this.sendingGroup))
            {
                this.StartProcess(metadata);
            }
        }

        public void Send(Guid id)
        {
            IFileSystemMetadata<RaspMetadata> metadata = this.innerStore.GetMessages(candidate => candidate.Id == id).FirstOrDefault()
                ?? throw new ArgumentException("E-REF04024: Beskeden med id " + id + " findes ikke i lageret", nameof(id));
            lock (this.processes)
            {
                if (this.processes.ContainsKey(id))
                {
                    return;
                }
            }

            // A new send: the state of an earlier one is dropped, and the time limit counts from now.
            RaspMetadata data = metadata.Data;
            data.RemoveCustomProperty(SendingProcessSendState.CustomPropertyKey);
            data.ResetResendAttemps();
            data.TimeSend = DateTime.Now;
            this.MoveTo(metadata, this.sendingGroup);

            this.StartProcess(metadata);
        }

        public void Stop()
        {
            List<SendingProcess> running;
            lock (this.processes)
            {
                running = this.processes.Values.ToList();
            }

            foreach (SendingProcess process in running)
            {
                process.Hibernate();
            }

            // A process ends when its worker has seen the request to hibernate (at the latest
            // when a request in progress returns).
            DateTime deadline = DateTime.Now + StopTimeout;
            while (DateTime.Now < deadline)
            {
                lock (this.processes)
                {
                    if (!running.Any(process => this.processes.ContainsKey(process.Metadata.Id)))
                    {
                        return;
                    }
                }
                Thread.Sleep(100);
            }
        }

        private void StartProcess(IFileSystemMetadata<RaspMetadata> metadata)
        {
            SendingProcess process;
            lock (this.processes)
            {
                if (this.processes.ContainsKey(metadata.Id))
                {
                    return;
                }

                SendingProcessConfiguration config = ConfigurationHandlerClient.GetConfigurationSection<SendingProcessConfiguration>();
                OiosiMessage message = new OiosiMessage(this.innerStore.GetDocument(metadata));
                process = new SendingProcess(config, metadata, message, this.nagScreenEncounteredHandler);
                process.StateChange += this.OnStateChange;
                this.processes.Add(metadata.Id, process);
            }

            process.Start();
        }

        private void OnStateChange(SendingProcessState newState, SendingProcessState oldState, ISendingProcess sendingProcess)
        {
            IFileSystemMetadata<RaspMetadata> metadata = sendingProcess.Metadata;
            switch (newState)
            {
                case SendingProcessState.Completed:
                    this.Remove(metadata);
                    this.MoveTo(metadata, this.signedGroup);
                    break;
                case SendingProcessState.Returned:
                    this.Remove(metadata);
                    metadata.Data.TimeSendCompleted = DateTime.Now;
                    this.MoveTo(metadata, this.returnedGroup);
                    break;
                case SendingProcessState.Hibernated:
                    this.Remove(metadata);
                    this.innerStore.Update(metadata);
                    break;
                default:
                    this.innerStore.Update(metadata);
                    break;
            }
        }

        private void Remove(IFileSystemMetadata<RaspMetadata> metadata)
        {
            lock (this.processes)
            {
                this.processes.Remove(metadata.Id);
            }
        }

        private void MoveTo(IFileSystemMetadata<RaspMetadata> metadata, string group)
        {
            metadata.Group = group;
            this.innerStore.Update(metadata);
            // The message store's folders follow their messages' metadata changes.
            metadata.Data.FireMetadataChangedEvent();
        }
    }
}
