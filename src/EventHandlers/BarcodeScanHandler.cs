/*
 * Logs every barcode scanned on the order screen. The handler sorts each scan into one of three
 * log messages, based on whether the input starts with "01" and whether it contains "21".
 * Registration happens in the constructor and ends on Dispose. On every path, including
 * exceptions, the handler returns false after logging.
 */
using System;
using System.Reactive.Disposables;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;
using Serilog;

namespace Plugin.App.EventHandlers
{
    [Precreation]
    public sealed class BarcodeScanHandler : IEventsHandler, IDisposable
    {
        private readonly IDisposable _subscription;

        private readonly INotificationService _notificationService;

        private readonly IOperationService _operationService;

        private readonly ICredentials _credentials;

        private readonly ILogger _logger;
        
        public BarcodeScanHandler(
            INotificationService notificationService,
            IOperationService operationService,
            ICredentials credentials, ILogger logger)
        {
            _notificationService = notificationService;
            _operationService = operationService;
            _credentials = credentials;
            _logger = logger;

            // The registration ends when this handler is disposed.
            _subscription = _notificationService.RegisterOrderScreenBarcodeHandler(OnBarcodeScanned);
        }

        /// <summary>
        /// Only logs the input: the order, operation service and view manager in the tuple are not
        /// used.
        /// </summary>
        private bool OnBarcodeScanned((string Input,
            IOrder Order,
            IOperationService OperationService,
            IViewManager ViewManager) arg)
        {
            try
            {
                // Contains searches the whole string, so "0112345621AB" takes this branch,
                // "0112345" the next one, and "4600123" the last.
                if (arg.Input.StartsWith("01") && arg.Input.Contains("21"))
                {
                    _logger.Information("{Method} (Точно честный знак) Barcode: {Bar}", nameof(OnBarcodeScanned),
                        arg.Input);
                }
                else if (arg.Input.StartsWith("01"))
                {
                    _logger.Information("{Method} (Возможно это честный знак) Barcode: {Bar}", nameof(OnBarcodeScanned),
                        arg.Input);
                }
                else
                {
                    _logger.Information("{Method} Barcode: {Bar}", nameof(OnBarcodeScanned), 
                        arg.Input);
                }

                // False is returned whichever branch logged the scan.
                return false;
            }
            catch (Exception e)
            {
                // A null input makes StartsWith throw, and it ends up here, is logged, and still
                // yields false.
                _logger.Error(e, e.Message);
                return false;
            }
        }

        public void Dispose()
        {
            // The null-conditional guards Dispose against a null subscription.
            _subscription?.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
