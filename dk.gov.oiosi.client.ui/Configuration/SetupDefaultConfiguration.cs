/*
 * Fills in default configuration sections in a fixed order when SetupAllSections runs. Each step
 * reads its section through a configuration handler, adds only what is missing, and saves when it
 * added something. Missing entries are found by id, by name or by an empty collection. The message
 * store step saves on every run, because the registry settings are applied to it each time.
 * Document types come from UblDocumentType, which builds every XPath from the root prefix and
 * party elements. The profile mappings pair each profile name with its tModel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using dk.zenlalin.common;
using dk.gov.oiosi.client.configuration;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileListener;
using dk.gov.oiosi.communication.configuration;
using dk.gov.oiosi.configuration;
using dk.gov.oiosi.raspProfile;
using dk.gov.oiosi.security;

namespace dk.gov.oiosi.client.ui.Configuration
{
    /// <summary>
    /// Writes the client's default configuration: the message store and its insert folder, the
    /// sending settings, the document types the client takes in, the profile mappings they need and
    /// the root certificate of the certificate-based network.
    /// Only what is not set yet is written, so the choices made in the configuration window stay;
    /// the insert folder and automatic sending set in the registry win over the configuration.
    /// </summary>
    public class SetupDefaultConfiguration
    {
        /// <summary>
        /// These are the namespaces of the UBL root elements and of the two common component
        /// libraries. UblDocumentType binds the root namespace to the type's prefix and the last
        /// two to cac and cbc.
        /// </summary>
        private const string UblInvoice = "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2";
        private const string UblCreditNote = "urn:oasis:names:specification:ubl:schema:xsd:CreditNote-2";
        private const string UblOrder = "urn:oasis:names:specification:ubl:schema:xsd:Order-2";
        private const string UblAggregate = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        private const string UblBasic = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";

        /// <summary>
        /// The service contract the OIOUBL documents are sent under, and the profile tModels of
        /// the NES profiles (profile name, tModel).
        /// </summary>
        private const string ServiceContractTModel = "uddi:eac25a63-9dc4-45e8-b580-d4d8f45a8749";
        /// <summary>
        /// Each row is the name, then the tModel: SetupProfileMappings reads index 0 as the mapping
        /// name and index 1 as its TModelGuid.
        /// </summary>
        private static readonly string[][] Profiles =
        {
            new[] { "urn:www.nesubl.eu:profiles:profile1:ver2.0", "uddi:f3030673-c64f-4556-94e1-5adb9af6186b" },
            new[] { "urn:www.nesubl.eu:profiles:profile2:ver2.0", "uddi:66237414-03ba-493e-8eaa-7e71c4a1228a" },
            new[] { "urn:www.nesubl.eu:profiles:profile5:ver2.0", "uddi:e1f3582c-2359-4656-a38e-81a391febc19" },
            new[] { "urn:www.nesubl.eu:profiles:profile7:ver2.0", "uddi:d260c7a1-9364-4418-9bbb-96ab81376308" },
        };

        private readonly MainForm _mainForm;

        public SetupDefaultConfiguration(MainForm mainForm)
        {
            _mainForm = mainForm;
        }

        public void SetupAllSections()
        {
            SetupMessageStore();
            ConfigurationHandlerClient.GetConfigurationSection<SendingProcessConfiguration>();
            SetupDocumentTypes();
            SetupProfileMappings();
            SetupRootCertificates();
        }

        /// <summary>
        /// The root certificate that the certificate-based network's certificates chain to, in the
        /// machine's root store (the stand-in's is stubs/oiosi/data/oces-root.cer, see README).
        /// </summary>
        private void SetupRootCertificates()
        {
            var config = ConfigurationHandler.GetConfigurationSection<RootCertificateCollectionConfig>();
            // Only an empty collection gets the default entry. Any root already listed, whatever
            // its serial, keeps this one from being added.
            if (config.RootCertificateCollection.Count == 0)
            {
                // The entry names the certificate by where it lives, the local machine's Root
                // store, and by its serial number, not by the certificate itself.
                config.RootCertificateCollection.Add(new RootCertificateLocation { StoreLocation = StoreLocation.LocalMachine, StoreName = StoreName.Root, SerialNumber = "4F43455352303031" });
                ConfigurationHandler.SaveConfigurationSection(config);
            }
        }

        private void SetupMessageStore()
        {
            var config = ConfigurationHandlerClient.GetConfigurationSection<RaspMessageStoreConfiguration>();
            // The user's data folder: the one that holds the configuration file
            // (<ApplicationData>/NemHandel, App.config's ConfigurationFile).
            string dataFolder = Path.GetDirectoryName(Path.GetFullPath(ConfigurationHandler.ConfigurationFile));

            // Both defaults sit beside the configuration file: a store folder Dokumentlager and an
            // insert folder Indlæs under the same data folder.
            if (config.RootDirectory == null)
            {
                config.RootDirectory = new DirectoryInfo(Path.Combine(dataFolder, "Dokumentlager"));
            }

            // Adding a listener when none exists guarantees that index 0 is present for the
            // registry override below.
            if (config.TimedFileListenerConfigurations.Count == 0)
            {
                config.TimedFileListenerConfigurations.Add(new TimedFileListenerConfiguration(new DirectoryInfo(Path.Combine(dataFolder, "Indlæs"))));
            }

            // A registry insert folder replaces the first listener's folder on every run, even a
            // folder the user chose in the configuration window.
            string insertDirectory = RegistryChecker.InsertDirectory();
            if (!string.IsNullOrEmpty(insertDirectory))
            {
                config.TimedFileListenerConfigurations[0].ListenDirectory = new DirectoryInfo(insertDirectory);
            }

            // The registry can only force automatic sending on. When the switch is off, the stored
            // choice is left as it is.
            if (RegistryChecker.ForceAutoSendOnInsert())
            {
                config.AutoSendOnInsert = true;
            }

            // Unlike the other sections, this one is saved on every run, so the registry overrides
            // reach the stored configuration each time.
            ConfigurationHandlerClient.SaveConfigurationSection(config);
        }

        private void SetupDocumentTypes()
        {
            var config = ConfigurationHandlerClient.GetConfigurationSection<DocumentTypeCollectionConfig>();
            // Invoice and credit note are sent by the supplier to the customer, and an order by
            // the buyer to the seller, as the sender and receiver party arguments show.
            var defaults = new[]
            {
                UblDocumentType(new Guid("5e0940c7-5e2c-4968-a58e-c6627d71f5e3"), "Faktura", "Invoice", UblInvoice, "inv",
                    "cac:AccountingSupplierParty", "cac:AccountingCustomerParty", "OIOUBL_Invoice.xsl"),
                UblDocumentType(new Guid("5c7bd5bc-77fe-4477-b615-81961f765903"), "Kreditnota", "CreditNote", UblCreditNote, "cre",
                    "cac:AccountingSupplierParty", "cac:AccountingCustomerParty", "OIOUBL_CreditNote.xsl"),
                UblDocumentType(new Guid("6463bacd-832d-4015-9c40-c71dd5cfdf40"), "Ordre", "Order", UblOrder, "ord",
                    "cac:BuyerCustomerParty", "cac:SellerSupplierParty", "OIOUBL_Order.xsl"),
            };

            bool changed = false;
            foreach (DocumentTypeConfig documentType in defaults)
            {
                // Types are matched by Id only: an existing type with the same Guid is kept even
                // if its fields differ, and nothing else is compared.
                if (!config.DocumentTypes.Any(existing => existing.Id == documentType.Id))
                {
                    config.DocumentTypes.Add(documentType);
                    changed = true;
                }
            }

            // Saving only when something was added leaves an already complete section untouched.
            if (changed)
            {
                ConfigurationHandlerClient.SaveConfigurationSection(config);
            }
        }

        /// <summary>
        /// An OIOUBL document type: the sender is senderParty, the receiver receiverParty, each
        /// with its party name and its endpoint id (cbc:EndpointID, its @schemeID the key type).
        /// </summary>
        private static DocumentTypeConfig UblDocumentType(Guid id, string name, string rootName, string rootNamespace, string prefix,
                                                          string senderParty, string receiverParty, string stylesheet)
        {
            // For the invoice, root is /inv:Invoice and sender is
            // /inv:Invoice/cac:AccountingSupplierParty/cac:Party. The sender's endpoint XPath then
            // becomes /inv:Invoice/cac:AccountingSupplierParty/cac:Party/cbc:EndpointID.
            string root = "/" + prefix + ":" + rootName;
            string sender = root + "/" + senderParty + "/cac:Party";
            string receiver = root + "/" + receiverParty + "/cac:Party";
            // The Namespaces list declares exactly the three prefixes the XPaths use: the type's
            // own prefix for the root namespace, then cac and cbc.
            return new DocumentTypeConfig
            {
                Id = id,
                Name = name,
                RootName = rootName,
                RootNamespace = rootNamespace,
                Namespaces = new[]
                {
                    new PrefixedNamespace { Prefix = prefix, Namespace = rootNamespace },
                    new PrefixedNamespace { Prefix = "cac", Namespace = UblAggregate },
                    new PrefixedNamespace { Prefix = "cbc", Namespace = UblBasic },
                },
                DocumentIdXPath = new XPathHolder { XPath = root + "/cbc:ID" },
                SenderNameXPath = new XPathHolder { XPath = sender + "/cac:PartyName/cbc:Name" },
                SenderEndpointKeyXPath = new XPathHolder { XPath = sender + "/cbc:EndpointID" },
                DestinationNameXPath = new XPathHolder { XPath = receiver + "/cac:PartyName/cbc:Name" },
                EndpointType = new EndpointTypeHolder
                {
                    Key = new XPathHolder { XPath = receiver + "/cbc:EndpointID" },
                    KeyType = new XPathHolder { XPath = receiver + "/cbc:EndpointID/@schemeID" },
                },
                ProfileIdXPath = new XPathHolder { XPath = root + "/cbc:ProfileID" },
                ServiceContractTModel = ServiceContractTModel,
                StylesheetPath = stylesheet,
            };
        }

        private void SetupProfileMappings()
        {
            var config = ConfigurationHandlerClient.GetConfigurationSection<ProfileMappingCollectionConfig>();
            bool changed = false;
            foreach (string[] profile in Profiles)
            {
                // Mappings are matched by name only: an existing mapping with the same name but
                // another tModel is left unchanged.
                if (!config.ContainsProfileMappingByName(profile[0]))
                {
                    config.ProfileMappings.Add(new ProfileMapping { Name = profile[0], TModelGuid = profile[1] });
                    changed = true;
                }
            }

            if (changed)
            {
                ConfigurationHandlerClient.SaveConfigurationSection(config);
            }
        }
    }
}
