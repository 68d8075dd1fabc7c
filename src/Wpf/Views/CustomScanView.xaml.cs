/*
 * A ReactiveUI view for CustomScanViewModel that, while active, binds the continue and close
 * buttons to SaveConfigCommand and CloseCommand and hides or shows itself from the save command's
 * running state, disposing these bindings on deactivation. Loading starts the config load, and the
 * constructor applies the theme when a ResourceService is registered.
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
    public partial class CustomScanView : UserControl, IViewFor<CustomScanViewModel>
    {
        /// <summary>
        /// Backing store for ViewModel, so the view model can also be set or bound from WPF.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(CustomScanViewModel), typeof(CustomScanView));

        public CustomScanView()
        {
            InitializeComponent();
			this.WhenActivated((disposable) =>
		    {
				this.BindCommand(ViewModel, x => x.SaveConfigCommand, x => x.ContinueButton)
					.DisposeWith(disposable);
                
                // Ties the whole control's Visibility to whether a save is running, through
                // TrueToHiddenConverter.
                this.WhenAnyObservable(x => x.ViewModel.SaveConfigCommand.IsExecuting)
                    .BindTo(this, x => x.Visibility, null, new TrueToHiddenConverter())
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, x => x.CloseCommand, x => x.CloseButton)
                    .DisposeWith(disposable);
			});
            // получаем резолвер
            Splat.Locator.Current?.GetService<ResourceService>()?.SetTheme(Resources);
        }

        /// <summary>
        /// Связываемая модель данных
        /// </summary>
        public CustomScanViewModel ViewModel
        {
            get => (CustomScanViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // The cast throws for any object that is not a CustomScanViewModel; null passes
            // through.
            set => ViewModel = (CustomScanViewModel)value;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts the load without awaiting it, so the handler returns at once.
            ViewModel.LoadConfigCommand.Execute().RunAsync(CancellationToken.None);
        }

        private void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
            ContinueButton.Content = "Отсканируйте честный знак";
        }
    }
}
