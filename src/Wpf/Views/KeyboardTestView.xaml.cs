/*
 * Code-behind for a view bound to KeyboardTestViewModel. On activation it two-way binds the Text
 * of twelve controls to view-model properties, maps the DarkMode flag onto a pair of radio
 * buttons, and wires the save and close commands. All bindings are disposed when the view
 * deactivates. The constructor also applies the theme from a registered ResourceService. The
 * Loaded handler starts the load command, so ViewModel must be set before the control loads.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Converters;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;

namespace Plugin.App.Wpf.Views
{
    public partial class KeyboardTestView : UserControl, IViewFor<KeyboardTestViewModel>
    {
        public KeyboardTestView()
        {
            InitializeComponent();

            this.WhenActivated(disposable =>
            {
                this.Bind(ViewModel, ViewModel => ViewModel.IikoInput1, View => View.IikoInput1.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.IikoInputPassword, View => View.IikoInputPassword.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.IikoInputLimited, View => View.IikoInputLimited.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.IikoInputPincode, View => View.IikoInputPincode.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.IikoInputDate, View => View.IikoInputDate.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.IikoInputPhoneNumber, View => View.IikoInputPhoneNumber.Text).DisposeWith(disposable);
                
                
                this.Bind(ViewModel, ViewModel => ViewModel.Input, View => View.Input.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.Password, View => View.PasswordInput.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.Limited, View => View.LimitedInput.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.Pincode, View => View.PincodeInput.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.Date, View => View.DateInput.Text).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.PhoneNumber, View => View.PhoneNumberInput.Text).DisposeWith(disposable);

                // DarkRadio mirrors DarkMode directly; an unset IsChecked (null) maps back to
                // true.
                this.Bind(ViewModel, ViewModel => ViewModel.DarkMode,
					View => View.DarkRadio.IsChecked, e => e, e => e.GetValueOrDefault(true)).DisposeWith(disposable);
				// LightRadio shows the inverse of DarkMode. Checking it gives DarkMode = !true =
				// false, which unchecks DarkRadio, and unchecking it gives DarkMode true. A null
				// IsChecked counts as checked here, so it also yields false.
				this.Bind(ViewModel, ViewModel => ViewModel.DarkMode,
					View => View.LightRadio.IsChecked, e => !e, e => !e.GetValueOrDefault(true)).DisposeWith(disposable);

				this.BindCommand(ViewModel, ViewModel => ViewModel.SaveConfigCommand, View => View.ContinueButton).DisposeWith(disposable);
				// WhenAnyObservable follows ViewModel swaps and re-subscribes to the current
				// command's IsExecuting; the converter turns that flag into the Visibility of the
				// whole view.
				this.WhenAnyObservable(x => x.ViewModel.SaveConfigCommand.IsExecuting)
					.BindTo(this, x => x.Visibility, null, new TrueToHiddenConverter()).DisposeWith(disposable);

				this.BindCommand(ViewModel, viewModel => viewModel.CloseCommand, view => view.CloseButton).DisposeWith(disposable);
            });

            // Both null-conditionals skip theming when no locator or no ResourceService is
            // available.
            Splat.Locator.Current?.GetService<ResourceService>()?.SetTheme(Resources);
        }

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(KeyboardTestViewModel), typeof(KeyboardTestView));

        public KeyboardTestViewModel ViewModel
        {
            get => (KeyboardTestViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // Assigning a value of another type throws InvalidCastException; null is stored as is.
            set => ViewModel = (KeyboardTestViewModel)value;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        { 
            // RunAsync subscribes to the cold observable that Execute returns, and that
            // subscription is what starts the command. The returned task is not awaited, and the
            // default token means no cancellation.
            ViewModel.LoadConfigCommand.Execute().RunAsync(default(CancellationToken));
        }
    }
}
