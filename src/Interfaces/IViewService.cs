using Resto.Front.Api.UI;

namespace Plugin.App.Interfaces
{
    /// <summary>
    /// Opens the plugin's screens from the front's plugin menu.
    /// </summary>
    public interface IViewService
    {
        void ShowProductPicWindow(IViewManager viewManager);

        void ShowKeyboardTestWindow(IViewManager viewManager);

        void ShowScanWindow(IViewManager viewManager);
    }
}
