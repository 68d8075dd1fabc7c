/*
 * Opens the plugin's modal windows. Each method asks the dialog service for a dialog of one view
 * model, attached to the front application's process and placed on the primary screen.
 */
using Autofac;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Helpers;
using Resto.Front.Api.UI;

namespace Plugin.App.Services
{
    public class ViewService : IViewService
    {
        private readonly IDialogService _dialogService;

        public ViewService(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public void ShowProductPicWindow(IViewManager viewManager)
        {
            // Autofac's NamedParameter matches by constructor parameter name, so the view model
            // must keep a parameter called viewManager for this instance to reach it.
            _dialogService.ShowDialog<ProductPicViewModel>(ProcessAttachingType.ToIikoFront, ScreenHelper.GetPrimaryScreen(),
                new NamedParameter("viewManager", viewManager));
        }

        public void ShowKeyboardTestWindow(IViewManager viewManager)
        {
            _dialogService.ShowDialog<KeyboardTestViewModel>(ProcessAttachingType.ToIikoFront, ScreenHelper.GetPrimaryScreen(),
                new NamedParameter("viewManager", viewManager));
        }

        public void ShowScanWindow(IViewManager viewManager)
        {
            _dialogService.ShowDialog<CustomScanViewModel>(ProcessAttachingType.ToIikoFront, ScreenHelper.GetPrimaryScreen(),
                new NamedParameter("viewManager", viewManager));
        }
    }
}
