using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using dk.gov.oiosi.client.configuration;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener;
using dk.gov.oiosi.client.ui.Configuration;
using dk.gov.oiosi.client.ui.UIMessageStore;
using dk.gov.oiosi.configuration;
using dk.zenlalin.common;
using Xunit;

// The client keeps process-wide state (whoami, client id, configuration file): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    public static class TestSupport
    {
        /// <summary>Sets (or clears, with null) the whoami result GatewayClient caches for the process.</summary>
        public static void SetWhoami(GatewayClient.WhoamiResult whoami) =>
            typeof(GatewayClient).GetField("_whoami", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, whoami);

        /// <summary>Makes a gateway network ("gw" at http://gateway.test/) the current one.</summary>
        public static void UseGatewayNetwork(string publicBaseUrl = null) =>
            SetWhoami(new GatewayClient.WhoamiResult(true, 200, new GatewayClient.WhoamiResultNetworks("gw",
                new[] { new Network("gw", "Gateway", NetworkType.GATEWAY_SERVICE, "http://gateway.test/") }), publicBaseUrl));

        /// <summary>Runs UI code on its own STA thread and returns its result (or rethrows its exception).</summary>
        public static T RunOnSta<T>(Func<T> function)
        {
            T result = default;
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { result = function(); }
                catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(90)), "the UI test did not end");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public static void RunOnSta(Action test) => RunOnSta<object>(() => { test(); return null; });

        public static bool PumpUntil(Func<bool> condition, int seconds = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        public static T Field<T>(object owner, string name) where T : class =>
            owner == null ? null : (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>The text of a gzipped request body.</summary>
        public static string Gunzip(byte[] bytes)
        {
            using var reader = new StreamReader(new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress));
            return reader.ReadToEnd();
        }

        /// <summary>A file of the project's samples/ folder.</summary>
        public static string Sample(string name, [CallerFilePath] string sourceFile = "") =>
            Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(sourceFile)), "samples", name);

        /// <summary>A file of tests/data/<paramref name="folder"/>.</summary>
        public static string DataFile(string folder, string name, [CallerFilePath] string sourceFile = "") =>
            Path.Combine(Path.GetDirectoryName(sourceFile), "data", folder, name);
    }

    /// <summary>
    /// A store on a temporary folder, started as the program does (default configuration, then
    /// UIMessageStore.MessageStore), with a gateway network as the current one.
    /// </summary>
    public abstract class UiStoreTest : IDisposable
    {
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "klient-ui-tests-" + Guid.NewGuid().ToString("N"));
        protected readonly List<Exception> Errors = new List<Exception>();
        protected string InsertDirectory => Path.Combine(_directory, "insert");

        protected UiStoreTest()
        {
            Directory.CreateDirectory(InsertDirectory);
            ConfigurationHandler.ConfigurationFile = Path.Combine(_directory, "Configuration.xml");
            // Set before the defaults run, which keep it: the store and insert folder of this test.
            ConfigurationHandlerClient.SaveConfigurationSection(new RaspMessageStoreConfiguration
            {
                RootDirectory = new DirectoryInfo(Path.Combine(_directory, "store")),
                TimedFileListenerConfigurations = { new TimedFileListenerConfiguration(new DirectoryInfo(InsertDirectory)) },
            });
            new SetupDefaultConfiguration(null).SetupAllSections();
            TestSupport.UseGatewayNetwork("http://public.test/");
        }

        public void Dispose()
        {
            TestSupport.SetWhoami(null);
            try { Directory.Delete(_directory, true); } catch (IOException) { }
        }

        protected MessageStore StartStore()
        {
            // The nag dialog is shown through Invoke on this form, which needs its handle.
            var parent = new Form();
            _ = parent.Handle;
            var store = new MessageStore((sender, e) => throw e, parent);
            store.ExceptionThrown += (sender, e) => { lock (Errors) Errors.Add(e); };
            new TreeView().Nodes.AddRange(store.GetRootTreeNodes());
            store.Start();
            return store;
        }

        protected static UIFolder Folder(MessageStore store, string name)
        {
            IEnumerable<UIFolder> All(UIFolder folder) => new[] { folder }.Concat(folder.GetCurrentChildFolders().SelectMany(All));
            return store.GetRootTreeNodes().Select(node => (UIFolder)node.Tag).SelectMany(All).Single(folder => folder.Name == name);
        }

        /// <summary>Drops a sample into the insert folder and returns it from "Ikke afsendte".</summary>
        protected UIMessage Insert(MessageStore store, string sample)
        {
            File.Copy(TestSupport.Sample(sample), Path.Combine(InsertDirectory, sample));
            var notSent = Folder(store, UIFolder.NOTSEND);
            Assert.True(TestSupport.PumpUntil(() => !File.Exists(Path.Combine(InsertDirectory, sample)) && notSent.GetCurrentMessages().Any()));
            return notSent.GetCurrentMessages().Last();
        }
    }
}
