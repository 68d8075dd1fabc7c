/*
 * Resource service whose dark-theme flag is read from the current TestSdkConfig on every access
 * rather than captured once.
 */
using Plugin.App.Models;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Services;

namespace Plugin.App.Services
{
    public class ExampleResourceService : ResourceService
    {
        private readonly ConfigurationService<TestSdkConfig> _config;

        public ExampleResourceService(ConfigurationService<TestSdkConfig> config)
        {
            _config = config;
            // Load runs only after _config is assigned, so an IsDarkTheme read during loading
            // finds a configuration to query.
            Load();
        }

        protected override bool IsDarkTheme => _config.Get().DarkMode;
    }
}
