// Stand-in for the plug-in SDK's contracts and models: only what the plug-in uses.
using System;
using System.Reactive.Disposables;
using Autofac;

namespace Plugin.Sdk.Attributes
{
    /// <summary>The SDK creates the type when the plug-in starts.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PrecreationAttribute : Attribute { }
}

namespace Plugin.Sdk.Interfaces
{
    public interface IEventsHandler { }

    public interface IFrontPlugin
    {
        void Configuration(ContainerBuilder builder);
        void Run(IContainer container, CompositeDisposable subscription);
        void Stop(IContainer container);
    }

    /// <summary>The plug-in's constants; the telemetry ones are sent nowhere by this stand-in.</summary>
    public interface IGeneralConstantsService
    {
        int PluginLicenseModuleId { get; }
        string IikoUserPin { get; }
        string ReleaseVersion { get; }
        string SentryDsn { get; }
        string ElkUrl { get; }
        string ProjectName { get; }
        string ReleaseType { get; }
        string AppMetricaToken { get; }
        string ComponentKey { get; }
        string ComponentToken { get; }
    }
}

namespace Plugin.Sdk.Models
{
    public sealed class GeneralTerminalInfo
    {
        public GeneralTerminalInfo(string configsDirectory) => ConfigsDirectory = configsDirectory;

        /// <summary>The front's configs folder, where plug-in settings and logs are kept.</summary>
        public string ConfigsDirectory { get; }
    }
}
