/*
 * A ReactiveUI view for ProductPicViewModel that, while active, two-way binds the product group
 * and product names to two text blocks, binds the close button to CloseCommand and hides or shows
 * itself from the save command's running state, disposing these bindings on deactivation. Loading
 * starts the config load, and the constructor applies the theme when a ResourceService is
 * registered.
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
    public partial class ProductPicView : UserControl, IViewFor<ProductPicViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ProductPicViewModel), typeof(ProductPicView));

        public ProductPicView()
        {
            InitializeComponent();
			this.WhenActivated((disposable) =>
		    {
				// Bind is two-way, so a change to the text block's Text is also written back to
				// ProdGroupName.
				this.Bind(ViewModel, x => x.ProdGroupName, x => x.ProductGroupTextBlock.Text)
					.DisposeWith(disposable);

                this.Bind(ViewModel, x => x.ProdName, x => x.ProductTextBlock.Text)
                    .DisposeWith(disposable);
                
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
        public ProductPicViewModel ViewModel
        {
            get => (ProductPicViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (ProductPicViewModel)value;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The load is started but not awaited; with a null ViewModel this line throws.
            ViewModel.LoadConfigCommand.Execute().RunAsync(CancellationToken.None);
        }
    }
}
