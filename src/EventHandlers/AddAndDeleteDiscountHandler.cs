/*
 * Walks the cashier through a discount at the moment an order heads to the payment screen. The
 * cashier picks one discount type from the active, non-deleted, flexible-sum types that can be
 * applied selectively. The cashier then picks order items one at a time and types an amount for
 * each, and the code gathers (item id, amount) pairs. The pairs' total is added as one
 * flexible-sum discount, and that discount is then split across the chosen items. Both event
 * subscriptions live in one composite disposable that Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Extensions;
using Resto.Front.Api.OperationContexts;
using Resto.Front.Api.UI;

namespace Plugin.App.EventHandlers
{
    [Precreation]
    public sealed class AddAndDeleteDiscountHandler : IEventsHandler, IDisposable
    {
        /// <summary>
        /// Holds both subscriptions made in the constructor, so one Dispose call ends them
        /// together.
        /// </summary>
        private readonly IDisposable _subscription;

        private readonly INotificationService _notificationService;

        private readonly IOperationService _operationService;

        private readonly ICredentials _credentials;

        public AddAndDeleteDiscountHandler(
            INotificationService notificationService,
            IOperationService operationService,
            ICredentials credentials)
        {
            _notificationService = notificationService;
            _operationService = operationService;
            _credentials = credentials;

            // Subscribing here means the handler reacts from construction until Dispose; OfType
            // lets only order edit screens reach OnOpenOrderEditScreen.
            _subscription = new CompositeDisposable
            {
                _notificationService.NavigatingToPaymentScreen.Subscribe(OnNavigatingToPaymentScreen),
                _notificationService.ScreenChanged
                    .OfType<IOrderEditScreen>()
                    .Subscribe(OnOpenOrderEditScreen)
            };
        }

        /// <summary>
        /// The body is empty, so order edit screens pass through this subscription with no effect.
        /// </summary>
        private void OnOpenOrderEditScreen(IOrderEditScreen screen)
        {
        }

        /// <summary>
        /// Runs a blocking chain of popups on the supplied view manager and then makes two calls on
        /// the supplied operation service, in a fixed order: first add the total, then split it.
        /// </summary>
        private void OnNavigatingToPaymentScreen((IOrder order,
            IPointOfSale pointOfSale,
            IOperationService service,
            IViewManager viewManager,
            INavigatingToPaymentScreenOperationContext context) arg)
        {
            // Only types passing all four checks are offered, so a type that is inactive or cannot
            // take a flexible sum never reaches the chooser.
            var discountTypes = _operationService.GetDiscountTypes()
                .Where(item => !item.Deleted
                               && item.IsActive
                               && item.CanApplySelectively
                               && item.DiscountByFlexibleSum)
                .ToList();
            var itemsInOrder = arg.order.Items.ToList();
            // One entry per accepted pick; the same item can be picked again and gets a second
            // pair, since nothing checks for duplicates.
            var list = new List<(Guid, decimal)>();
            
            arg.viewManager.ShowOkPopup("СКИДОЧКИ!!!", "Вибери скидочный тип");
            var type = arg.viewManager.ShowChooserPopup("Скидочные типы",
                discountTypes,
                item => item.Name);

            // A null type ends the flow before any item is offered, and the order is left
            // untouched.
            if (type is null)
                return;
            // The loop ends when the item chooser gives null or the amount is zero; an amount that
            // fails to parse only restarts the pick.
            while (true)
            {
                arg.viewManager.ShowOkPopup("СКИДОЧКИ!!!", "Вибери позицию для добавления скидки");
                // Compound items are labelled by their primary component only, while their
                // prefilled amount also counts the secondary one.
                var item = arg.viewManager.ShowChooserPopup("Позиции",
                    itemsInOrder,
                    orderItem =>
                    {
                        if (orderItem is IOrderProductItem product)
                        {
                            return $"{product.Product.Name} X {product.Amount} = {product.ResultSum}";
                        }

                        if (orderItem is IOrderCompoundItem compoundItem)
                        {
                            return $"{compoundItem.PrimaryComponent.Product.Name} X {compoundItem.Amount} = {compoundItem.PrimaryComponent.ResultSum}";
                        }

                        if (orderItem is IOrderServiceItem serviceItem)
                        {
                            return $"{serviceItem.Service.Name} = {serviceItem.ResultSum}";
                        }

                        return "ХЗ че";
                    });
                if (item is null)
                    break;
                var resultSum = GetResultSum(item);
                
                arg.viewManager.ShowOkPopup("СКИДОЧКИ!!!", "Скидка на позицию будет");
                // The keyboard is prefilled with the item's current result sum. A closed keyboard or
                // input that does not parse as a decimal drops this pick.
                if (!decimal.TryParse(
                    arg.viewManager.ShowKeyboard("Выбирай сумму", resultSum.ToString()), out var result))
                    continue;
                // Zero ends the whole loop, not just this pick, and earlier pairs are still
                // applied: picks of 100 and then 0 leave one pair of 100.
                if (result == decimal.Zero)
                    break;
                // The amount is stored as typed; it is not compared with the item's sum or checked
                // for sign.
                list.Add((item.Id, result));
            }

            // Without picks no discount is added.
            if (list.Count == 0)
                return;

            var order = _operationService.GetOrderById(arg.order.Id);
            // The discount sum is the total of all picked amounts, so picks of 30 and 20 add a 50
            // discount.
            arg.service.AddFlexibleSumDiscount(list.Sum(item => item.Item2), type, order, _credentials);

            // The order is fetched again after the discount is added, so the selective split sees
            // its new state.
            order = _operationService.GetOrderById(arg.order.Id);
            // Each pair then tells the split how much of that total falls on its item.
            arg.service.ChangeSelectiveDiscount(list, order, type, _credentials);
        }

        /// <summary>
        /// For a compound item, returns the sum of its components; an ordinary one has no second.
        /// Item kinds not matched here give zero.
        /// </summary>
        private decimal GetResultSum(IOrderRootItem item)
        {
            if (item is IOrderProductItem productItem)
            {
                return productItem.ResultSum;
            }

            if (item is IOrderCompoundItem compoundItem)
            {
                // A missing secondary component counts as zero: a primary of 100 gives 100, or 140
                // with a secondary of 40.
                return compoundItem.PrimaryComponent.ResultSum + (compoundItem.SecondaryComponent?.ResultSum ?? decimal.Zero);
            }

            if (item is IOrderServiceItem serviceItem)
            {
                return serviceItem.ResultSum;
            }

            return decimal.Zero ;
        }

        /// <summary>
        /// Ends both subscriptions so the handler stops receiving events.
        /// </summary>
        public void Dispose()
        {
            _subscription.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
