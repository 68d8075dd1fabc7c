// Stand-in for the point-of-sale front: holds its services in memory, loads the plug-in and
// drives it from commands read from its input; popups print to its output and read the answer
// from the next input line. It binds to no network address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Device;
using Resto.Front.Api.Data.Device.Results;
using Resto.Front.Api.Data.Device.Tasks;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Devices;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.OperationContexts;
using Resto.Front.Api.UI;

namespace Front
{
    public sealed class StandInFront : IOperationService, INotificationService, IIntegrationService, IViewManager
    {
        private readonly TextReader _input;
        private readonly TextWriter _output;
        private readonly string _configsDirectory;
        private readonly Subject<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> _navigatingToPaymentScreen =
            new Subject<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>();
        private readonly Subject<IScreen> _screenChanged = new Subject<IScreen>();
        private readonly List<Func<(string Input, IOrder Order, IOperationService OperationService, IViewManager ViewManager), bool>> _barcodeHandlers =
            new List<Func<(string Input, IOrder Order, IOperationService OperationService, IViewManager ViewManager), bool>>();
        private readonly List<IChequeTaskProcessor> _chequeTaskProcessors = new List<IChequeTaskProcessor>();
        private readonly List<(string Caption, Action<(IViewManager, IReceiptPrinter)> Press)> _menuButtons =
            new List<(string Caption, Action<(IViewManager, IReceiptPrinter)> Press)>();
        private readonly List<User> _users = new List<User>();
        private readonly List<DiscountType> _discountTypes = new List<DiscountType>();
        private readonly List<CatalogueEntry> _products = new List<CatalogueEntry>();
        private readonly List<CatalogueEntry> _productGroups = new List<CatalogueEntry>();
        private readonly ICashRegisterInfo _cashRegister = new CashRegister();
        private readonly User _cashier = new User(string.Empty, false);
        private decimal _cash;

        public StandInFront(TextReader input, TextWriter output, string configsDirectory)
        {
            _input = input;
            _output = output;
            _configsDirectory = configsDirectory;
        }

        public Order Order { get; } = new Order();

        /// <summary>Usage: Front [configs folder]; reads commands from standard input.</summary>
        public static void Main(string[] args) =>
            new StandInFront(Console.In, Console.Out, Path.GetFullPath(args.Length > 0 ? args[0] : "configs")).Run();

        /// <summary>Loads the plug-in, runs commands until quit or the end of input, then unloads it.</summary>
        public void Run()
        {
            PluginContext.Operations = this;
            PluginContext.Notifications = this;
            PluginContext.Integration = this;
            using (new Plugin.EntryPoint())
            {
                _output.WriteLine("plug-in started");
                string line;
                while ((line = _input.ReadLine()) != null && line != "quit")
                {
                    try
                    {
                        Execute(line);
                    }
                    catch (Exception exception)
                    {
                        _output.WriteLine($"error: {exception.Message}");
                    }
                }
            }

            _output.WriteLine("plug-in stopped");
        }

        public void Execute(string line)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            decimal Number(int index) => decimal.Parse(words[index]);
            bool Flag(int index) => words[index] == "1";
            switch (words.FirstOrDefault())
            {
                case "item": // item NAME AMOUNT SUM
                    Order.Items.Add(new ProductItem(AddProduct(words[1], false), Number(2), Number(3)));
                    break;
                case "compound": // compound AMOUNT NAME SUM [NAME SUM], the second component only for a split item
                    Order.Items.Add(new CompoundItem(Number(1), new Component(AddProduct(words[2], false), Number(3)),
                        words.Length > 4 ? new Component(AddProduct(words[4], false), Number(5)) : null));
                    break;
                case "service": // service NAME SUM
                    Order.Items.Add(new ServiceItem(new CatalogueEntry(words[1], false), Number(2)));
                    break;
                case "discount": // discount NAME DELETED ACTIVE SELECTIVE FLEXIBLE, flags 0 or 1
                    _discountTypes.Add(new DiscountType(words[1], Flag(2), Flag(3), Flag(4), Flag(5)));
                    break;
                case "product": // product NAME HAS-IMAGE
                    AddProduct(words[1], Flag(2));
                    break;
                case "group": // group NAME HAS-IMAGE
                    _productGroups.Add(new CatalogueEntry(words[1], Flag(2)));
                    break;
                case "user": // user PIN IS-ADMIN
                    _users.Add(new User(words[1], Flag(2)));
                    break;
                case "pay":
                    // The point of sale and the operation context go out as null, where the real
                    // front passes both with the order when it opens the payment screen.
                    _navigatingToPaymentScreen.OnNext((Order, null, this, this, null));
                    foreach (var discount in Order.Discounts)
                    {
                        _output.WriteLine($"discount {discount.Key.Name}: {discount.Value}");
                        foreach (var split in Order.Splits.TryGetValue(discount.Key, out var splits) ? splits : new (Guid ItemId, decimal Sum)[0])
                            _output.WriteLine($"  item {Order.Items.FindIndex(item => item.Id == split.ItemId) + 1}: {split.Sum}");
                    }
                    break;
                case "scan": // scan CODE
                    var consumed = _barcodeHandlers.ToList().Any(handler => handler((words.ElementAtOrDefault(1) ?? string.Empty, Order, this, this)));
                    _output.WriteLine($"scan {(consumed ? "consumed" : "not consumed")} by {_barcodeHandlers.Count} handler(s)");
                    break;
                case "payin": // payin SUM
                    var sumToPayIn = Number(1);
                    _chequeTaskProcessors.ForEach(processor => processor.BeforePayIn(_cashRegister, sumToPayIn, false, _cashier, this));
                    _cash += sumToPayIn;
                    _chequeTaskProcessors.ForEach(processor => processor.AfterPayIn(_cashRegister, sumToPayIn, new PostResult(), this));
                    _output.WriteLine($"cash: {_cash}");
                    break;
                case "payout": // payout SUM
                    var sumToPayOut = Number(1);
                    foreach (var processor in _chequeTaskProcessors)
                        processor.BeforePayOut(_cashRegister, _cash, ref sumToPayOut, false, _cashier, this);
                    _cash -= sumToPayOut;
                    _chequeTaskProcessors.ForEach(processor => processor.AfterPayOut(_cashRegister, sumToPayOut, new PostResult(), this));
                    _output.WriteLine($"cash: {_cash}");
                    break;
                case "opensession":
                    _chequeTaskProcessors.ForEach(processor => processor.BeforeOpenSession(_cashRegister, _cashier, this));
                    _chequeTaskProcessors.ForEach(processor => processor.AfterOpenSession(_cashRegister, new PostResult(), this));
                    _output.WriteLine("session opened");
                    break;
                case "xreport":
                    _chequeTaskProcessors.ForEach(processor => processor.BeforeXReport(_cashRegister, _cashier, this));
                    _chequeTaskProcessors.ForEach(processor => processor.AfterXReport(_cashRegister, new PostResult(), this));
                    _output.WriteLine("X report printed");
                    break;
                case "zreport":
                    _chequeTaskProcessors.ForEach(processor => processor.BeforeZReport(_cashRegister, _cash, _cashier, this));
                    _chequeTaskProcessors.ForEach(processor => processor.AfterZReport(_cashRegister, new PostResult(), _cashier, this));
                    _output.WriteLine("Z report printed");
                    break;
                case "cheque":
                    var cheque = new ChequeTask { Sum = Order.Items.Sum(ItemSum) - Order.Discounts.Values.Sum() };
                    var extensions = new CashRegisterChequeExtensions();
                    foreach (var processor in _chequeTaskProcessors)
                        extensions = processor.BeforeDoCheckAction(cheque, _cashRegister, extensions, this)?.ChequeExtensions ?? extensions;
                    _chequeTaskProcessors.ForEach(processor => processor.AfterDoCheckAction(cheque, new PostResult(), _cashRegister, this));
                    _output.WriteLine($"cheque {cheque.Sum} printed{(extensions.AfterCheque == null ? "" : ", then: " + extensions.AfterCheque)}");
                    break;
                case "press": // press BUTTON-NUMBER: opens a plug-in screen, which needs WPF
                    _menuButtons[(int)Number(1) - 1].Press((this, null));
                    break;
                case "list":
                    _output.WriteLine(Registrations());
                    break;
                default:
                    _output.WriteLine("commands: item, compound, service, discount, product, group, user, pay, scan, payin, payout, opensession, xreport, zreport, cheque, press, list, quit");
                    break;
            }
        }

        /// <summary>What the plug-in has registered with the front.</summary>
        public string Registrations() =>
            $"payment screen subscribed: {_navigatingToPaymentScreen.HasObservers}, screen changes subscribed: {_screenChanged.HasObservers}\n" +
            $"barcode handlers: {_barcodeHandlers.Count}\n" +
            $"cheque task processors: {string.Join(", ", _chequeTaskProcessors.Select(processor => processor.GetType().Name))}\n" +
            $"plug-in menu buttons: {string.Join(", ", _menuButtons.Select(button => button.Caption))}";

        private CatalogueEntry AddProduct(string name, bool hasMenuImage)
        {
            var product = new CatalogueEntry(name, hasMenuImage);
            _products.Add(product);
            return product;
        }

        private static decimal ItemSum(IOrderRootItem item) => item switch
        {
            IOrderProductItem product => product.ResultSum,
            IOrderCompoundItem compound => compound.PrimaryComponent.ResultSum + (compound.SecondaryComponent?.ResultSum ?? 0),
            IOrderServiceItem service => service.ResultSum,
            _ => 0
        };

        private static IDisposable Register<T>(List<T> registrations, T registration)
        {
            registrations.Add(registration);
            return Disposable.Create(() => registrations.Remove(registration));
        }

        public IObservable<(IOrder order, IPointOfSale pointOfSale, IOperationService service, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)> NavigatingToPaymentScreen =>
            _navigatingToPaymentScreen;

        public IObservable<IScreen> ScreenChanged => _screenChanged;

        public IDisposable RegisterOrderScreenBarcodeHandler(Func<(string Input, IOrder Order, IOperationService OperationService, IViewManager ViewManager), bool> handler) =>
            Register(_barcodeHandlers, handler);

        public string GetConfigsDirectoryPath() => _configsDirectory;

        public IReadOnlyList<IDiscountType> GetDiscountTypes() => _discountTypes;

        public IOrder GetOrderById(Guid orderId) => orderId == Order.Id ? Order : null;

        public void AddFlexibleSumDiscount(decimal sum, IDiscountType discountType, IOrder order, ICredentials credentials) =>
            ((Order)order).Discounts[discountType] = sum;

        public void ChangeSelectiveDiscount(IReadOnlyList<(Guid ItemId, decimal Sum)> itemSums, IOrder order, IDiscountType discountType, ICredentials credentials) =>
            ((Order)order).Splits[discountType] = itemSums;

        public IReadOnlyList<IProductGroup> GetProductGroups() => _productGroups;

        public IReadOnlyList<IProduct> GetAllProducts() => _products;

        /// <summary>The front's licence check: this stand-in grants no plug-in licence.</summary>
        public IDisposable RegisterPaymentSystem(IPaymentProcessor processor, bool isActive, FiscalPaymentTypeGroup group) =>
            throw new LicenseRestrictionException($"No licence to register the payment system {processor.PaymentSystemName}.");

        public IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessor processor) => Register(_chequeTaskProcessors, processor);

        /// <summary>Sign-in isn't rebuilt: any pin gives credentials.</summary>
        public ICredentials AuthenticateByPin(string pin) => new Credentials(pin);

        public IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager vm, IReceiptPrinter printer)> callback) =>
            Register(_menuButtons, (caption, callback));

        public void ShowOkPopup(string title, string text) => _output.WriteLine($"[{title}] {text}");

        public string ShowKeyboard(string caption, string initialText)
        {
            _output.WriteLine($"[{caption}] {initialText}");
            var line = _input.ReadLine();
            return line == string.Empty ? initialText : line;
        }

        public int ShowChooserPopup(string title, IReadOnlyList<string> items)
        {
            _output.WriteLine($"[{title}]");
            for (var index = 0; index < items.Count; index++)
                _output.WriteLine($"  {index + 1}. {items[index]}");
            return int.TryParse(_input.ReadLine(), out var number) && number >= 1 && number <= items.Count ? number - 1 : -1;
        }

        /// <summary>
        /// The permission code and alwaysAskPin are ignored here: any admin user's pin passes and
        /// every other pin gives null, whereas the real front checks the user for the named
        /// permission.
        /// </summary>
        public IUser ShowCheckPermissionPopup(string permissionCode, bool alwaysAskPin)
        {
            _output.WriteLine($"[pin for {permissionCode}]");
            var pin = _input.ReadLine();
            return _users.FirstOrDefault(user => user.Pin == pin && user.IsAdmin);
        }

        private sealed class CashRegister : ICashRegisterInfo { }
    }
}
