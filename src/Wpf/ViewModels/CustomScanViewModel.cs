/*
 * Logs barcodes pushed by a notify service and exposes load, save and close commands for a routed
 * view. Each scanned value goes into one of three log messages, chosen by its prefix. The
 * constructor does all the wiring: it subscribes OnScan to the non-empty scanned values and sends
 * errors from both commands to the logger, keeping these subscriptions in one composite
 * disposable. Dispatcher and CloseCommand both reach the hosting window through the host screen,
 * so that screen must be an AppRouterScreen.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Threading;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Resto.Front.Api.UI;
using Serilog;
using Splat;

namespace Plugin.App.Wpf.ViewModels
{
    public partial class CustomScanViewModel : ReactiveObject, IRoutableViewModel
	{
		private readonly CompositeDisposable _disposables;
		private readonly ILogger _logger;

		private readonly IDialogService _dialogService;
		private readonly IDialogNotifyService _notifyService;

		public CustomScanViewModel(
			ILogger logger,
			IScreen screen,
			IViewManager viewManager,
			IDialogService dialogService,
			IDialogNotifyService notifyService)
		{
			HostScreen = screen;
			ViewManager = viewManager;
			_dialogService = dialogService;
			_notifyService = notifyService;
			_logger = logger;

			LoadConfigCommand = ReactiveCommand.CreateFromObservable(LoadConfig);
			SaveConfigCommand = ReactiveCommand.CreateFromObservable(SaveConfig);



			// Subscribing to ThrownExceptions keeps command failures away from ReactiveUI's
			// default exception handler, which would rethrow them; here they are only logged.
			_disposables = new CompositeDisposable
			{
                _notifyService.BarcodeScanned.Where(q=>!String.IsNullOrEmpty(q)).Subscribe(OnScan),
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
        /// The ReactiveUI source generator supplies the backing field and change notification for
        /// this partial property.
        /// </summary>
        [Reactive]
        public partial string Input { get; set; }

		/// <summary>
		/// If HostScreen is not an AppRouterScreen, the as-cast yields null and reading this
		/// property throws.
		/// </summary>
		public Dispatcher Dispatcher => (HostScreen as AppRouterScreen).View.Dispatcher;

		public string UrlPathSegment => "CustomScanView";

		public IScreen HostScreen { get; }

		public IViewManager ViewManager { get; }

		public ReactiveCommand<Unit, Unit> LoadConfigCommand { get; }

		public ReactiveCommand<Unit, Unit> SaveConfigCommand { get; }

		/// <summary>
		/// Each read of this property builds a new command bound to the view's Close method.
		/// </summary>
		public ReactiveCommand<Unit, Unit> CloseCommand => ReactiveCommand.Create((HostScreen as AppRouterScreen).View.Close);



        public void OnScan(string scanValue)
        {
            try
            {
                // The "21" test looks at the whole string, not a fixed position: "0121" and
                // "01AB21" both take this branch, while "01999" falls to the next one.
                if (scanValue.StartsWith("01") && scanValue.Contains("21"))
                {
                    _logger.Information("{Method} (Точно честный знак) Barcode (our scanner): {Bar}", nameof(OnScan), scanValue);
                }
                else if (scanValue.StartsWith("01"))
                {
                    _logger.Information("{Method} (Возможно это честный знак) Barcode (our scanner): {Bar}", nameof(OnScan), scanValue);

                }
                else
                {
                    _logger.Information("{Method} Barcode (our scanner): {Bar}", nameof(OnScan), scanValue);

                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, ex.Message);
            }
            
        }

        public IObservable<Unit> LoadConfig()
		{
			return Observable.Start(() =>
			{
			}, RxApp.MainThreadScheduler);
		}

		public IObservable<Unit> SaveConfig()
		{
			// The empty work runs as a Task started by the task factory; the scheduler argument
			// sets where observers are notified of its completion.
			return Observable.StartAsync(() => Task.Factory.StartNew(() =>
			{
			}), RxApp.MainThreadScheduler);
		}
    }
}
