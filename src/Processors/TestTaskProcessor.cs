/*
 * A cheque task processor whose hooks each write a single log entry with the hook's name. Apart
 * from that entry, the hooks change nothing and read none of their arguments. IsPrimary is false.
 * BeforeDoCheckAction hands back a freshly constructed result with default values. Because the
 * class derives from MarshalByRefObject, InitializeLifetimeService returning null gives the object
 * no remoting lease, so it is not collected when a lease would run out.
 */
using System;
using Plugin.Sdk.Attributes;
using Resto.Front.Api;
using Resto.Front.Api.Data.Device;
using Resto.Front.Api.Data.Device.Results;
using Resto.Front.Api.Data.Device.Tasks;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Devices;
using Resto.Front.Api.UI;
using Serilog;

namespace Plugin.App.Processors
{
    [Precreation]
    public sealed class TestTaskProcessor : MarshalByRefObject, IChequeTaskProcessor
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Reports this processor as non-primary to the front.
        /// </summary>
        public bool IsPrimary => false;

        public TestTaskProcessor(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// A null lease keeps this cross-domain object alive for as long as its host holds it,
        /// instead of expiring on a timer.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Logs the hook name only; the pay-in sum and cashier are not recorded.
        /// </summary>
        public void BeforePayIn(ICashRegisterInfo device, decimal sumToPayIn, bool isCloseSession, IUser cashier, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(BeforePayIn));
        }

        /// <summary>
        /// sumToPayOut is passed by ref but is not assigned, so the caller's value comes back
        /// unchanged.
        /// </summary>
        public void BeforePayOut(ICashRegisterInfo device, decimal availableSum, ref decimal sumToPayOut, bool isCloseSession, IUser cashier, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(BeforePayOut));
        }

        /// <summary>
        /// The cheque task and post result are not inspected; only the call is logged.
        /// </summary>
        public void AfterDoCheckAction(ChequeTask chequeTask, PostResult result, ICashRegisterInfo device, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(AfterDoCheckAction));
        }

        public void AfterPayIn(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(AfterPayIn));
        }

        public void AfterPayOut(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(AfterPayOut));
        }

        public void AfterXReport(ICashRegisterInfo device, PostResult result, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(AfterXReport));
        }

        /// <summary>
        /// Same pattern for the Z report: the auth user and result are left unread.
        /// </summary>
        public void AfterZReport(ICashRegisterInfo device, PostResult result, IUser authUser, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(AfterZReport));
        }

        public void BeforeXReport(ICashRegisterInfo device, IUser authUser, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(BeforeXReport));
        }

        public void BeforeZReport(ICashRegisterInfo device, decimal cashRest, IUser authUser, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(BeforeZReport));
        }

        /// <summary>
        /// Logs the call and returns a new result object with its default values, leaving the
        /// cheque extensions untouched.
        /// </summary>
        public BeforeDoCheckActionResult BeforeDoCheckAction(ChequeTask chequeTask, ICashRegisterInfo device, CashRegisterChequeExtensions chequeExtensions, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(BeforeDoCheckAction));
            return new BeforeDoCheckActionResult();
        }

        public void BeforeOpenSession(ICashRegisterInfo device, IUser authUser, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(BeforeOpenSession));
        }

        /// <summary>
        /// Last of the session hooks; like the others, it writes one log line and returns.
        /// </summary>
        public void AfterOpenSession(ICashRegisterInfo device, PostResult result, IViewManager viewManager)
        {
            _logger.Information("Call {MethodName}", nameof(AfterOpenSession));
        }
    }
}
