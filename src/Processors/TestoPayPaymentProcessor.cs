/*
 * A payment processor that registers under the key "testo_pay_key" and the display name
 * "TestoPay", and that logs each callback by name. The callbacks cover silent checks, data
 * collection, paying, returns, emergency cancels, and adding, editing and deleting payments. None
 * of them touch the order, the printer, the view manager or the payment data context. The two
 * callbacks that return a value both return false. Any IPaymentProcessor in the scanned assembly
 * is registered as a payment system by the container extension when Autofac creates it, and this
 * class implements that interface. InitializeLifetimeService is not overridden, so the default
 * MarshalByRefObject lease applies.
 */
using System;
using Plugin.Sdk.Attributes;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;
using Serilog;

namespace Plugin.App.Processors
{
    [Precreation]
    public sealed class TestoPayPaymentProcessor : MarshalByRefObject, IPaymentProcessor
    {
        private readonly ILogger _logger;

        /// <summary>
        /// The key identifies this payment system at registration.
        /// </summary>
        public string PaymentSystemKey => "testo_pay_key";

        /// <summary>
        /// The name is the text shown for this payment system.
        /// </summary>
        public string PaymentSystemName => "TestoPay";

        public TestoPayPaymentProcessor(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returning false for every sum and order reports that silent payment is not available.
        /// </summary>
        public bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context)
        {
            _logger.Information("Call {MethodName}", nameof(CanPaySilently));
            return false;
        }

        /// <summary>
        /// Logs only; no data is asked for or stored in the context.
        /// </summary>
        public void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            _logger.Information("Call {MethodName}", nameof(CollectData));
        }

        /// <summary>
        /// The sum and transaction id are not read; the call is only logged.
        /// </summary>
        public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            _logger.Information("Call {MethodName}", nameof(EmergencyCancelPayment));
        }

        public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
        {
            _logger.Information("Call {MethodName}", nameof(EmergencyCancelPaymentSilently));
        }

        public void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operations, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            _logger.Information("Call {MethodName}", nameof(OnPaymentAdded));
        }

        /// <summary>
        /// False is returned for every payment item, after the call is logged.
        /// </summary>
        public bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            _logger.Information("Call {MethodName}", nameof(OnPreliminaryPaymentEditing));
            return false;
        }

        /// <summary>
        /// Logs the call; the sum, order and transaction id are not read, and nothing is printed or
        /// shown.
        /// </summary>
        public void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            _logger.Information("Call {MethodName}", nameof(Pay));
        }

        /// <summary>
        /// The silent variant takes no view manager and likewise only logs.
        /// </summary>
        public void PaySilently(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
        {
            _logger.Information("Call {MethodName}", nameof(PaySilently));
        }

        /// <summary>
        /// The return paths log their names and leave the sum and transaction untouched.
        /// </summary>
        public void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            _logger.Information("Call {MethodName}", nameof(ReturnPayment));
        }

        /// <summary>
        /// This overload takes neither a transaction id nor a data context; it logs only.
        /// </summary>
        public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(ReturnPaymentWithoutOrder));
        }

        public void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
        {
            _logger.Information("Call {MethodName}", nameof(ReturnPaymentSilently));
        }

        /// <summary>
        /// Logs the deletion callback and returns without touching the order or the payment item.
        /// </summary>
        public void OnPaymentDeleting(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            _logger.Information("Call {MethodName}", nameof(OnPaymentDeleting));
        }
    }
}
