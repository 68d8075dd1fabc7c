// Stand-in for the plug-in SDK's WPF part: dialogs, theme, converter and touch input. Only the
// dialog window and these controls touch WPF, so the start runs where WPF is missing.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Subjects;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Autofac;
using Autofac.Core;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using Resto.Front.Api.UI;

namespace Plugin.Sdk.Wpf.Enums
{
    public enum ProcessAttachingType
    {
        None,
        /// <summary>The dialog stays above the front's window.</summary>
        ToIikoFront
    }
}

namespace Plugin.Sdk.Wpf.Interfaces
{
    public interface IDialogService
    {
        /// <summary>Shows the view model's view in a modal window on the given screen area.</summary>
        void ShowDialog<TViewModel>(ProcessAttachingType attachingType, Rect screen, params Parameter[] parameters) where TViewModel : class;

        void ShowNotification(string title, string text, string button);
    }

    public interface IDialogNotifyService
    {
        /// <summary>Codes that the open dialog reads from the scanner, which types each one and then Enter.</summary>
        IObservable<string> BarcodeScanned { get; }
    }
}

namespace Plugin.Sdk.Wpf.ViewModels
{
    public class AppRouterScreen : IScreen
    {
        public RoutingState Router { get; } = new RoutingState();

        /// <summary>The dialog's window.</summary>
        public Window View { get; set; }
    }
}

namespace Plugin.Sdk.Wpf.Helpers
{
    public static class ScreenHelper
    {
        public static Rect GetPrimaryScreen() => SystemParameters.WorkArea;
    }
}

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class ViewManagerExtensions
    {
        public const string AdminPermissionCode = "ADMIN";

        /// <summary>Asks for a pin and tells whether its user is an administrator.</summary>
        public static bool CheckAdminPermission(this IViewManager viewManager) =>
            viewManager.ShowCheckPermissionPopup(AdminPermissionCode, true) != null;
    }
}

namespace Plugin.Sdk.Wpf.Converters
{
    public class TrueToHiddenConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) =>
            fromType == typeof(bool) && toType == typeof(Visibility) ? 100 : 0;

        public bool TryConvert(object from, Type toType, object conversionHint, out object result)
        {
            result = from is true ? Visibility.Hidden : Visibility.Visible;
            return true;
        }
    }
}

namespace Plugin.Sdk.Wpf.Controls
{
    /// <summary>A text input whose Text binds both ways: it tells of each change.</summary>
    public class TouchInputWithDescription : TextBox, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Text)));
        }
    }
}

namespace Plugin.Sdk.Wpf.Services
{
    /// <summary>Picks the dark or the light colours and merges them into a control's resources.</summary>
    public abstract class ResourceService
    {
        private bool _dark;

        protected abstract bool IsDarkTheme { get; }

        public void Load() => _dark = IsDarkTheme;

        public void SetTheme(ResourceDictionary resources) => resources.MergedDictionaries.Add(new ResourceDictionary
        {
            [SystemColors.WindowBrushKey] = _dark ? Brushes.Black : Brushes.White,
            [SystemColors.ControlBrushKey] = _dark ? Brushes.DimGray : Brushes.Gainsboro,
            [SystemColors.WindowTextBrushKey] = _dark ? Brushes.White : Brushes.Black,
            [SystemColors.ControlTextBrushKey] = _dark ? Brushes.White : Brushes.Black
        });
    }

    public class DialogNotifyService : IDialogNotifyService
    {
        private readonly Subject<string> _barcodeScanned = new Subject<string>();
        private readonly StringBuilder _input = new StringBuilder();

        public IObservable<string> BarcodeScanned => _barcodeScanned;

        /// <summary>Takes the dialog's keyboard input; each Enter ends a code.</summary>
        public void Read(string text)
        {
            foreach (var character in text)
            {
                if (character != '\r' && character != '\n')
                {
                    _input.Append(character);
                    continue;
                }

                _barcodeScanned.OnNext(_input.ToString());
                _input.Clear();
            }
        }
    }

    public class DialogService : IDialogService
    {
        private readonly ILifetimeScope _scope;
        private readonly DialogNotifyService _notifyService;

        public DialogService(ILifetimeScope scope, DialogNotifyService notifyService)
        {
            _scope = scope;
            _notifyService = notifyService;
        }

        public void ShowDialog<TViewModel>(ProcessAttachingType attachingType, Rect screen, params Parameter[] parameters) where TViewModel : class => ShowModal(() =>
        {
            var router = new AppRouterScreen();
            var view = _scope.Resolve<IViewFor<TViewModel>>();
            view.ViewModel = _scope.Resolve<TViewModel>(parameters.Append(new TypedParameter(typeof(IScreen), router)));
            router.View = new Window
            {
                Content = view, WindowStyle = WindowStyle.None, Topmost = attachingType == ProcessAttachingType.ToIikoFront,
                Left = screen.Left, Top = screen.Top, Width = screen.Width, Height = screen.Height
            };
            router.View.PreviewTextInput += (sender, e) => _notifyService.Read(e.Text);
            return router.View;
        });

        public void ShowNotification(string title, string text, string button) => ShowModal(() => new Window
        {
            Title = title, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen,
            Content = new StackPanel { Children = { new TextBlock { Text = text }, new Button { Content = button, IsCancel = true } } }
        });

        /// <summary>Shows the window on a UI thread of its own and waits until it is closed.</summary>
        private static void ShowModal(Func<Window> createWindow)
        {
            var thread = new Thread(() => createWindow().ShowDialog());
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }
    }
}
