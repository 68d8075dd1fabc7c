/*
 * Binds TestSdkConfig to the generic configuration base, passing through terminal info, cache and
 * logger and naming its XML file.
 */
using LazyCache;
using Plugin.App.Models;
using Plugin.Sdk.Models;
using Plugin.Sdk.Services;
using Serilog;

namespace Plugin.App.Services.Configs
{
    public sealed class TestSdkConfigurationService : ConfigurationService<TestSdkConfig>
    {
        public TestSdkConfigurationService(GeneralTerminalInfo generalTerminal,
            IAppCache appCache,
            ILogger logger)
            : base(generalTerminal, appCache, logger)
        {
        }

        protected override string ConfigFileName => "iiko_sdk_v8_config.xml";

        protected override TestSdkConfig GetDefaultConfig()
        {
            // The default starts with DarkMode on, so until a saved value says otherwise the theme
            // flag read from this config is true.
            return new TestSdkConfig
            {
                DarkMode = true
            };
        }
    }
}
