/*
 * Hooks into the front application's cash-register cheque pipeline with handlers that change
 * nothing. Every Before and After callback for pay-ins, pay-outs, session opening, X and Z reports
 * and cheque actions has an empty body, and BeforeDoCheckAction hands back a default-constructed
 * result. The constructor only stores the logger and operation service it receives. Deriving from
 * MarshalByRefObject lets the host call the instance through a remoting proxy, and the lease
 * override keeps that proxy from expiring.
 */
using Plugin.Sdk.Attributes;
using Resto.Front.Api.Data.Device;
using Resto.Front.Api.Data.Device.Results;
using Resto.Front.Api.Data.Device.Tasks;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Devices;
using Resto.Front.Api.UI;
using Serilog;
using System;
using Resto.Front.Api;

namespace Plugin.App.Processors
{
    [Precreation]
    public sealed class ChequeTaskProcessor : MarshalByRefObject, IChequeTaskProcessor
    {
        // ReSharper disable once NotAccessedField.Local
        private readonly ILogger _logger;

        // ReSharper disable once NotAccessedField.Local
        private readonly IOperationService _operationService;

        public ChequeTaskProcessor(ILogger logger, IOperationService operationService)
        {
            _logger = logger;
            _operationService = operationService;
        }

        public bool IsPrimary => false;

        public override object InitializeLifetimeService()
        {
            // Returning null gives the remote object an infinite lease, so the host's proxy to
            // this processor is not disconnected once the default lease time runs out.
            return null;
        }

        #region Implement IChequeTaskProcessor

        public void BeforePayIn(ICashRegisterInfo device, decimal sumToPayIn, bool isCloseSession, IUser cashier,
            IViewManager viewManager)
        {
        }

        /// <summary>
        /// sumToPayOut is passed by ref so a handler could change the amount; the empty body leaves
        /// the caller's value as it was.
        /// </summary>
        public void BeforePayOut(ICashRegisterInfo device, decimal availableSum, ref decimal sumToPayOut,
            bool isCloseSession, IUser cashier, IViewManager viewManager)
        {
        }

        public void BeforeOpenSession(ICashRegisterInfo device, IUser authUser, IViewManager viewManager)
        {
        }

        public void AfterOpenSession(ICashRegisterInfo device, PostResult result, IViewManager viewManager)
        {
        }

        public void AfterDoCheckAction(ChequeTask chequeTask, PostResult result, ICashRegisterInfo device,
            IViewManager viewManager)
        {
        }

        public void AfterPayIn(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager)
        {
        }

        public void AfterPayOut(ICashRegisterInfo device, decimal sum, PostResult result, IViewManager viewManager)
        {
        }

        public void AfterXReport(ICashRegisterInfo device, PostResult result, IViewManager viewManager)
        {
        }

        public void AfterZReport(ICashRegisterInfo device, PostResult result, IUser authUser, IViewManager viewManager)
        {
        }

        public void BeforeXReport(ICashRegisterInfo device, IUser authUser, IViewManager viewManager)
        {
        }

        public void BeforeZReport(ICashRegisterInfo device, decimal cashRest, IUser authUser, IViewManager viewManager)
        {
        }

        public BeforeDoCheckActionResult BeforeDoCheckAction(ChequeTask chequeTask, ICashRegisterInfo device,
            CashRegisterChequeExtensions chequeExtensions, IViewManager viewManager)
        {
            // A new result with default property values is returned on every call, so each cheque
            // action gets its own instance.
            return new BeforeDoCheckActionResult();
        }

        #endregion
    }
}
