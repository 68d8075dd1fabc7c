/*
 * Shows the names of the first product group and the first product that have a menu image, read
 * through the operation service. LoadConfigCommand fills ProdGroupName and ProdName on the
 * main-thread scheduler, falling back to a notice text when no match exists. SaveConfigCommand
 * completes without doing anything. Errors from either command are logged, and Dispose releases
 * those logging subscriptions.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using Serilog;
using Splat;
using System.Linq;
using System.Windows.Threading;

namespace Plugin.App.Wpf.ViewModels
{
    public partial class ProductPicViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger
    {
        private readonly CompositeDisposable _disposables;
        private readonly ILogger _logger;
        private readonly IOperationService _operationService;
        private readonly IDialogService _dialogService;

        public ProductPicViewModel(ILogger logger,
            IScreen screen,
            IViewManager viewManager,
            IOperationService operationService,
            IDialogService dialogService)
        {
            HostScreen = screen;
            ViewManager = viewManager;
            _operationService = operationService;
            _dialogService = dialogService;
            _logger = logger;

            LoadConfigCommand = ReactiveCommand.CreateFromObservable(LoadConfig);
            SaveConfigCommand = ReactiveCommand.CreateFromObservable(SaveConfig);

            _disposables = new CompositeDisposable
            {
                LoadConfigCommand.ThrownExceptions.Subscribe(ex =>
                {
                    _logger.Error(ex, ex.Message);
                }),
                SaveConfigCommand.ThrownExceptions.Subscribe(ex =>
                {
                    _logger.Error(ex, ex.Message);
                })
            };
        }
        
        /// <summary>
        /// Requires HostScreen to be an AppRouterScreen; any other screen makes this and
        /// CloseCommand throw NullReferenceException.
        /// </summary>
        public Dispatcher Dispatcher => (HostScreen as AppRouterScreen).View.Dispatcher;
        public string UrlPathSegment => "KeyboardTestView";
        public IScreen HostScreen { get; }
        public IViewManager ViewManager { get; }

        [Reactive] public partial string ProdGroupName { get; set; }
        [Reactive] public partial string ProdName { get; set; }
        [Reactive] public partial string ProdGroupImage { get; set; }
        [Reactive] public partial string ProdImage { get; set; }

        public ReactiveCommand<Unit, Unit> LoadConfigCommand { get; }
        public ReactiveCommand<Unit, Unit> SaveConfigCommand { get; }

        public ReactiveCommand<Unit, Unit> CloseCommand => ReactiveCommand.Create((HostScreen as AppRouterScreen).View.Close);

        public IObservable<Unit> LoadConfig()
        {
            return Observable.Start(() =>
            {
                // FirstOrDefault returns null both when no group has a menu image and when there
                // are no groups, and both cases take the fallback text.
                var productGroup = _operationService.GetProductGroups().FirstOrDefault(x => x.HasMenuImage);

                if (productGroup != null)
                {
                    // For a group named Drinks this shows "Group name: Drinks".
                    ProdGroupName = $"Group name: {productGroup.Name}";
                }
                else
                {
                    ProdGroupName = "Не удалось найти продуктовую группу с картинкой";
                }

                // Scans the full product list and stops at the first product with a menu image, in
                // the order the service returns them.
                var product = _operationService.GetAllProducts().FirstOrDefault(x => x.HasMenuImage);

                if (product != null)
                {
                    ProdName = $"Product name: {product.Name}";
                }
                else
                {
                    ProdName = "Не удалось найти продукт с картинкой";
                }
            }, RxApp.MainThreadScheduler);
        }

        public IObservable<Unit> SaveConfig()
        {
            // The empty task completes at once, so the command emits a single Unit and does
            // nothing else.
            return Observable.StartAsync(() => Task.Factory.StartNew(() =>
            {
            }), RxApp.MainThreadScheduler);
        }

        public void Dispose()
        {
            // Ends the two ThrownExceptions subscriptions, so later command errors are no longer
            // logged.
            _disposables?.Dispose();
        }
    }
}
