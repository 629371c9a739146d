using dk.gov.oiosi.configuration;

namespace dk.gov.oiosi.client.configuration
{
    /// <summary>
    /// The client's access to the configuration sections (kept by ConfigurationHandler).
    /// </summary>
    public static class ConfigurationHandlerClient
    {
        public static T GetConfigurationSection<T>() where T : class, new()
        {
            return ConfigurationHandler.GetConfigurationSection<T>();
        }

        public static void SaveConfigurationSection<T>(T section) where T : class, new()
        {
            ConfigurationHandler.SaveConfigurationSection(section);
        }
    }
}
