// Stand-in for the plug-in SDK's entry point: builds the logger and the Autofac container,
// creates the [Precreation] types and runs the plug-in. It connects to no message broker.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Models;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Services;
using Resto.Front.Api;
using Serilog;

namespace Plugin.Sdk
{
    public abstract class EntryPointWpfV8<TPlugin, TConstants> : Resto.Front.Api.IFrontPlugin
        where TPlugin : Interfaces.IFrontPlugin, new()
        where TConstants : class, IGeneralConstantsService, new()
    {
        private readonly TPlugin _plugin = new TPlugin();
        private readonly ILogger _logger;
        private readonly IContainer _container;

        protected EntryPointWpfV8()
        {
            var constants = new TConstants();
            var terminal = new GeneralTerminalInfo(PluginContext.Integration.GetConfigsDirectoryPath());
            _logger = GetLoggerConfiguration()
                .WriteTo.File(Path.Combine(terminal.ConfigsDirectory, "logs", constants.ProjectName + ".log"))
                .CreateLogger();

            var builder = new ContainerBuilder();
            builder.RegisterInstance(_logger).As<ILogger>();
            builder.RegisterInstance(constants).As<IGeneralConstantsService>();
            builder.RegisterInstance(PluginContext.Operations);
            builder.RegisterInstance(PluginContext.Notifications);
            builder.Register(context => PluginContext.Operations.AuthenticateByPin(constants.IikoUserPin)).SingleInstance();
            builder.RegisterInstance(terminal);
            builder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
            builder.RegisterType<DialogNotifyService>().AsSelf().As<IDialogNotifyService>().SingleInstance();
            var assembly = new LoadableAssembly(typeof(TPlugin).Assembly);
            PreBuild(builder, assembly);
            _plugin.Configuration(builder);
            _container = builder.Build();

            // The views look the theme up in Splat's locator; each gets it as the saved settings pick it.
            Splat.Locator.CurrentMutable.Register(() => _container.Resolve<ResourceService>(), typeof(ResourceService));
            foreach (var type in assembly.GetTypes().Where(type => type.IsDefined(typeof(PrecreationAttribute))))
            {
                if (_container.Resolve(type) is IChequeTaskProcessor processor)
                    Subscription.Add(PluginContext.Operations.RegisterChequeTaskProcessor(processor));
            }

            _plugin.Run(_container, Subscription);
            _logger.Information("{Project} {Version} started", constants.ProjectName, constants.ReleaseVersion);
        }

        /// <summary>Registrations that live as long as the plug-in; disposed when it stops.</summary>
        protected CompositeDisposable Subscription { get; } = new CompositeDisposable();

        protected abstract bool ConnectionWithMq { get; }

        protected abstract LoggerConfiguration GetLoggerConfiguration();

        /// <summary>
        /// Registers the plug-in assembly's types: [Precreation] ones as single instances, the
        /// configuration services also as their ConfigurationService&lt;T&gt; base.
        /// </summary>
        public virtual ContainerBuilder PreBuild(ContainerBuilder builder, Assembly assembly)
        {
            builder.RegisterAssemblyTypes(assembly).AsSelf().AsImplementedInterfaces();
            builder.RegisterAssemblyTypes(assembly).Where(type => type.IsDefined(typeof(PrecreationAttribute)))
                .AsSelf().AsImplementedInterfaces().SingleInstance();
            builder.RegisterAssemblyTypes(assembly).AsClosedTypesOf(typeof(ConfigurationService<>));
            builder.RegisterAssemblyTypes(assembly).AssignableTo<ResourceService>().As<ResourceService>();
            return builder;
        }

        public void Dispose()
        {
            _plugin.Stop(_container);
            Subscription.Dispose();
            _logger.Information("Stopped");
            // The container owns the logger too, and closes its file.
            _container.Dispose();
        }

        /// <summary>
        /// The plug-in assembly as this runtime can load it: where WPF is missing (Mono), the types
        /// built on it are left out, so that scanning the assembly finds the others.
        /// </summary>
        private sealed class LoadableAssembly : Assembly
        {
            private readonly Assembly _assembly;

            public LoadableAssembly(Assembly assembly) => _assembly = assembly;

            public override string FullName => _assembly.FullName;

            public override IEnumerable<TypeInfo> DefinedTypes => GetTypes().Select(type => type.GetTypeInfo());

            public override Type[] GetTypes()
            {
                try
                {
                    return _assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException exception)
                {
                    return exception.Types.Where(type => type != null).ToArray();
                }
            }
        }
    }
}
