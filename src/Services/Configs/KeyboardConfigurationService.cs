/*
 * Binds KeyboardConfig to the generic configuration base. The constructor forwards terminal info,
 * cache and logger, ConfigFileName gives the base keyboard_config.xml, and GetDefaultConfig
 * supplies a KeyboardConfig with no values set.
 */
using LazyCache;
using Plugin.App.Models;
using Plugin.Sdk.Models;
using Plugin.Sdk.Services;
using Serilog;

namespace Plugin.App.Services.Configs
{
    public sealed class KeyboardConfigurationService : ConfigurationService<KeyboardConfig>
    {
        public KeyboardConfigurationService(GeneralTerminalInfo generalTerminal,
            IAppCache appCache,
            ILogger logger)
            : base(generalTerminal, appCache, logger)
        {
        }

        protected override string ConfigFileName => "keyboard_config.xml";

        protected override KeyboardConfig GetDefaultConfig()
        {
            return new KeyboardConfig();
        }
    }
}
