// Stand-in for the plug-in SDK's settings service: one XML file per settings type.
using System.IO;
using System.Xml.Serialization;
using LazyCache;
using Plugin.Sdk.Models;
using Serilog;

namespace Plugin.Sdk.Services
{
    public abstract class ConfigurationService<T>
    {
        private readonly GeneralTerminalInfo _generalTerminal;
        private readonly IAppCache _appCache;
        private readonly ILogger _logger;

        protected ConfigurationService(GeneralTerminalInfo generalTerminal, IAppCache appCache, ILogger logger)
        {
            _generalTerminal = generalTerminal;
            _appCache = appCache;
            _logger = logger;
        }

        protected abstract string ConfigFileName { get; }

        protected abstract T GetDefaultConfig();

        private string FilePath => Path.Combine(_generalTerminal.ConfigsDirectory, ConfigFileName);

        /// <summary>The saved settings, or the defaults when none are saved; cached after the first read.</summary>
        public T Get() => _appCache.GetOrAdd(FilePath, () =>
        {
            if (!File.Exists(FilePath))
                return GetDefaultConfig();
            using (var stream = File.OpenRead(FilePath))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        });

        public void Save(T config)
        {
            Directory.CreateDirectory(_generalTerminal.ConfigsDirectory);
            using (var stream = File.Create(FilePath))
                new XmlSerializer(typeof(T)).Serialize(stream, config);
            _appCache.Add(FilePath, config);
            _logger.Information("Saved {File}", FilePath);
        }
    }
}
