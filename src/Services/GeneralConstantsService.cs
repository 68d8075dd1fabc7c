/*
 * Supplies fixed plugin-wide values through IGeneralConstantsService: license module id, release
 * version, project name and release type, a user pin, telemetry and logging endpoints, and three
 * component values that are empty strings.
 */
using Plugin.Sdk.Interfaces;

namespace Plugin.App.Services
{
    public sealed class GeneralConstantsService : IGeneralConstantsService
    {
        /// <summary>
        /// These are public consts so other code can use them at compile time, while the matching
        /// properties expose the same values through the interface.
        /// </summary>
        public const int PluginLicense = 21016318;
        public const string Version = "0.5.1.3";

        public int PluginLicenseModuleId => PluginLicense;

        public string IikoUserPin => "YOUR_IIKO_USER_PIN";

        public string ReleaseVersion => Version;

        public string SentryDsn =>
            "https://YOUR_SENTRY_KEY@sentry.example/19";

        public string ElkUrl => "https://elk.example";

        public string ProjectName => "iiko-sdk-v8";

        public string ReleaseType => "dev";

        public string AppMetricaToken => string.Empty;

        public string ComponentKey => string.Empty;

        public string ComponentToken => string.Empty;
    }
}
