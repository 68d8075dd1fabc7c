using System.Collections.Generic;
using Autofac;
using LazyCache;
using Plugin.App.Interfaces;
using Plugin.Sdk.Interfaces;
using System.Reactive.Disposables;

namespace Plugin
{
    /// <summary>
    ///     Основной класс плагина
    /// </summary>
    public class FrontPlugin : IFrontPlugin
    {
        /// <summary>
        /// Returns an empty dictionary, never null, so callers always get a collection to read.
        /// </summary>
        public Dictionary<string, string> GetTags(IComponentContext context)
        {
            return new Dictionary<string, string>();
        }
        
        public void Configuration(ContainerBuilder builder)
        {
            // Registered as a single instance so every resolve of IAppCache shares one cache.
            builder.Register(context => new CachingService()).As<IAppCache>().SingleInstance();
        }
        
        /// <summary>
        /// Метод запуска плагина. Выполняется после построения контейнера.
        /// В случае вызова метода IBootstrapper.StartPlugin(), не выполняется
        /// </summary>
        /// <param name="container">Контейнер</param>
        /// <param name="subscription">Набор подписок, который очистится при отключении плагина</param>
        public void Run(IContainer container, CompositeDisposable subscription)
        {
            var viewService = container.Resolve<IViewService>();
            var operations = Resto.Front.Api.PluginContext.Operations;
            subscription.Add(operations.AddButtonToPluginsMenu("Keyboard test", x => viewService.ShowKeyboardTestWindow(x.vm)));
            subscription.Add(operations.AddButtonToPluginsMenu("Product picture", x => viewService.ShowProductPicWindow(x.vm)));
            subscription.Add(operations.AddButtonToPluginsMenu("Custom scan", x => viewService.ShowScanWindow(x.vm)));
        }

        /// <summary>
        /// Метод останова плагина
        /// </summary>
        /// <param name="container">Контейнер</param>
        public void Stop(IContainer container)
        {
            
        }
    }
}
