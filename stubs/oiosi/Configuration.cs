// Stands in for the outside dk.gov.oiosi library (namespace dk.gov.oiosi.configuration), which no registry serves.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace dk.gov.oiosi.configuration
{
    /// <summary>
    /// Keeps every configuration section in one XML file: a root element holding one &lt;Section Type="..."&gt;
    /// per section class, its content written by XmlSerializer. Sections are cached per type.
    /// </summary>
    public static class ConfigurationHandler
    {
        private static readonly object fileLock = new object();
        private static readonly Dictionary<Type, object> sections = new Dictionary<Type, object>();
        private static string configurationFile;

        public static string ConfigurationFile
        {
            get
            {
                lock (fileLock)
                {
                    if (configurationFile == null)
                    {
                        string setting = ConfigurationManager.AppSettings["ConfigurationFile"];
                        configurationFile = string.IsNullOrEmpty(setting)
                            ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NemHandel", "Configuration.xml")
                            : Environment.ExpandEnvironmentVariables(setting);
                    }
                    return configurationFile;
                }
            }
            set
            {
                lock (fileLock)
                {
                    configurationFile = value;
                    sections.Clear();
                }
            }
        }

        public static T GetConfigurationSection<T>() where T : class, new()
        {
            string file = ConfigurationFile;
            lock (fileLock)
            {
                if (sections.TryGetValue(typeof(T), out object cached))
                    return (T)cached;

                XElement element = Load(file).Elements("Section").FirstOrDefault(e => (string)e.Attribute("Type") == typeof(T).FullName);
                if (element?.Elements().FirstOrDefault() is XElement content)
                {
                    using (XmlReader reader = content.CreateReader())
                    {
                        var section = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                        sections[typeof(T)] = section;
                        return section;
                    }
                }

                var created = new T();
                SaveConfigurationSection(created);
                return created;
            }
        }

        public static void SaveConfigurationSection<T>(T section) where T : class, new()
        {
            string file = ConfigurationFile;
            lock (fileLock)
            {
                sections[typeof(T)] = section;

                XElement root = Load(file);
                var content = new XDocument();
                using (XmlWriter writer = content.CreateWriter())
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, section);
                }
                root.Elements("Section").Where(e => (string)e.Attribute("Type") == typeof(T).FullName).Remove();
                root.Add(new XElement("Section", new XAttribute("Type", typeof(T).FullName), content.Root));

                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                root.Save(file);
            }
        }

        private static XElement Load(string file)
        {
            return File.Exists(file) ? XElement.Load(file) : new XElement("Configuration");
        }
    }
}
