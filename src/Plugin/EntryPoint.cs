using Plugin.App.Extensions;
using Plugin.App.Services;
using Plugin.Sdk;

namespace Plugin
{
    /// <summary>
    /// Plugin entry point; the base class takes the plugin type and the constants service type as
    /// generic arguments.
    /// </summary>
    [Resto.Front.Api.Attributes.PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : EntryPointWpfV8<FrontPlugin, GeneralConstantsService>
    {
        /// <summary>
        /// Нужно ли коннектиться к брокеру сообщений официанта или кухни
        /// </summary>
        protected override bool ConnectionWithMq => false;

        protected override Serilog.LoggerConfiguration GetLoggerConfiguration()
        {
            return new Serilog.LoggerConfiguration();
        }

        /// <summary>
        /// Adds the payment processors after the base class's registrations; their registrations
        /// with the front go into the plugin's subscription set.
        /// </summary>
        public override Autofac.ContainerBuilder PreBuild(Autofac.ContainerBuilder builder, System.Reflection.Assembly assembly)
        {
            return base.PreBuild(builder, assembly).AddAndRegisterTestPaymentProcessor(assembly, Subscription);
        }
    }
}
