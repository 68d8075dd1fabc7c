/*
 * Backs a keyboard test form whose twelve text fields and dark-mode switch are loaded from and
 * saved to two configuration services. LoadConfigCommand copies KeyboardConfig and TestSdkConfig
 * values into the bindable properties on the main-thread scheduler. SaveConfigCommand checks admin
 * rights through the view manager. On success it writes both configs from the current property
 * values and closes the hosting view; otherwise it shows an error notification. Errors thrown by
 * either command are logged through their ThrownExceptions streams. The Dispatcher and close
 * actions assume HostScreen is an AppRouterScreen with a live View.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Plugin.App.Models;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Extensions;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Resto.Front.Api.UI;
using Serilog;
using Splat;
using System.Windows.Threading;

namespace Plugin.App.Wpf.ViewModels
{
    public partial class KeyboardTestViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger
    {
        /// <summary>
        /// Holds the two ThrownExceptions subscriptions created in the constructor.
        /// </summary>
        private readonly CompositeDisposable _disposables;
        private readonly ILogger _logger;
        private readonly ConfigurationService<KeyboardConfig> _configurationService;
        private readonly ConfigurationService<TestSdkConfig> _pluginConfigService;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// These hold the last configs read by LoadConfig; SaveConfig builds fresh objects from the
        /// properties instead of editing these.
        /// </summary>
        private KeyboardConfig _config;
        private TestSdkConfig _pluginConfig;

        public KeyboardTestViewModel(ILogger logger,
            ConfigurationService<KeyboardConfig> configurationService,
            ConfigurationService<TestSdkConfig> pluginConfigService,
            IScreen screen,
            IViewManager viewManager,
            IDialogService dialogService)
        {
            HostScreen = screen;
            _configurationService = configurationService;
            _pluginConfigService = pluginConfigService;
            ViewManager = viewManager;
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
        /// These are source-generated properties that raise change notifications, so bound controls
        /// update when LoadConfig sets them.
        /// </summary>
        [Reactive] public partial string IikoInput1 { get; set; }
        [Reactive] public partial string IikoInputPassword { get; set; }
        [Reactive] public partial string IikoInputLimited { get; set; }
        [Reactive] public partial string IikoInputPincode { get; set; }
        [Reactive] public partial string IikoInputDate { get; set; }
        [Reactive] public partial string IikoInputPhoneNumber { get; set; }
        [Reactive] public partial string Input { get; set; }
        [Reactive] public partial string Password { get; set; }
        [Reactive] public partial string Limited { get; set; }
        [Reactive] public partial string Pincode { get; set; }
        [Reactive] public partial string Date { get; set; }
        [Reactive] public partial string PhoneNumber { get; set; }
        [Reactive] public partial bool DarkMode { get; set; }
        /// <summary>
        /// This uses an as cast, so if HostScreen is not an AppRouterScreen, reading this property
        /// throws NullReferenceException.
        /// </summary>
        public Dispatcher Dispatcher => (HostScreen as AppRouterScreen).View.Dispatcher;
        public string UrlPathSegment => "KeyboardTestView";
        public IScreen HostScreen { get; }
        public IViewManager ViewManager { get; }

        public ReactiveCommand<Unit, Unit> LoadConfigCommand { get; }
        public ReactiveCommand<Unit, Unit> SaveConfigCommand { get; }

        /// <summary>
        /// A new command is created on every read of this property.
        /// </summary>
        public ReactiveCommand<Unit, Unit> CloseCommand => ReactiveCommand.Create((HostScreen as AppRouterScreen).View.Close);

        public IObservable<Unit> LoadConfig()
        {
            // This runs on the main thread, so the property setters and the notifications they
            // raise to bound controls run on the UI thread.
            return Observable.Start(() =>
            {
                _config = _configurationService.Get();

                // The config's IikoInput maps to the IikoInput1 property; all other names match
                // one to one.
                IikoInput1 = _config.IikoInput;
                IikoInputPassword = _config.IikoInputPassword;
                IikoInputLimited = _config.IikoInputLimited;
                IikoInputPincode = _config.IikoInputPincode;
                IikoInputDate = _config.IikoInputDate;
                IikoInputPhoneNumber = _config.IikoInputPhoneNumber;
                Input = _config.Input;
                Password = _config.Password;
                Limited = _config.Limited;
                Pincode = _config.Pincode;
                Date = _config.Date;
                PhoneNumber = _config.PhoneNumber;

                _pluginConfig = _pluginConfigService.Get();

                DarkMode = _pluginConfig.DarkMode;
            }, RxApp.MainThreadScheduler);
        }

        public IObservable<Unit> SaveConfig()
        {
            // The body runs inside Task.Factory.StartNew, normally on a pool thread, so every
            // touch of the view below is marshalled with Dispatcher.Invoke. The resulting Unit is
            // delivered on the main-thread scheduler.
            return Observable.StartAsync(() => Task.Factory.StartNew(() =>
            {
                // Saving is allowed only when the view manager reports admin permission; otherwise
                // nothing is written and the form stays open.
                var adminPermissionsCorrect = ViewManager.CheckAdminPermission();

                if (adminPermissionsCorrect)
                {
                    // Сохранение keyboardConfig
                    _configurationService.Save(new KeyboardConfig
                    {
                        IikoInput = IikoInput1,
                        IikoInputPassword = IikoInputPassword,
                        IikoInputLimited = IikoInputLimited,
                        IikoInputPincode = IikoInputPincode,
                        IikoInputDate = IikoInputDate,
                        IikoInputPhoneNumber = IikoInputPhoneNumber,
                        Input = Input,
                        Password = Password,
                        Limited = Limited,
                        Pincode = Pincode,
                        Date = Date,
                        PhoneNumber = PhoneNumber
                    });

                    // This is written after the keyboard config. If the first Save throws, this
                    // one is skipped, the view is not closed, and the error reaches
                    // ThrownExceptions to be logged.
                    _pluginConfigService.Save(new TestSdkConfig
                    {
                        DarkMode = DarkMode
                    });

                    // Invoke blocks the task until the close runs on the view's thread.
                    Dispatcher.Invoke(() =>
                    {
                        // Закрытие ViewModel
                        ((AppRouterScreen) HostScreen).View.Close();
                    });
                }
                else
                {
                    // Поисходит ошибка флоу
                    Dispatcher.Invoke(() =>
                    {
                        // На данный момент диалогу нужно использование диспетчера так как он обращается к ресурсам
                        _dialogService.ShowNotification(
                            "Ошибка",
                            "Для сохранения данных необходимо использовать пин код пользователя с правами администратора.",
                            "Назад");
                    });
                }
            }), RxApp.MainThreadScheduler);
        }
    }
}
