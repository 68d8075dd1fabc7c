/*
 * Tests run StandInFront through FrontRun. Each script builds an order and discount types, then
 * gives commands such as pay, scan, xreport or cheque, and the lines after a command answer the
 * popups the plug-in opens. Assertions check the front's output, the front's registrations after
 * the run stops the plug-in, and the log file in the configs folder.
 */
using System;
using System.Linq;
using Front;
using Plugin.App.Processors;
using Serilog;
using Xunit;

namespace Plugin.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// Items are numbered 1 to 4 in script order. The first compound's components are worth 10
        /// and 5, and the second has only one, worth 12. Each discount type after Flex differs from
        /// Flex in one of its four flags, and only Flex is offered.
        /// </summary>
        private static readonly string[] Order =
        {
            "item Soup 1 30", "item Tea 2 20", "compound 1 Pizza 10 Cheese 5", "compound 1 Pie 12",
            "discount Flex 0 1 1 1", "discount Deleted 1 1 1 1", "discount Inactive 0 0 1 1", "discount Whole 0 1 0 1", "discount Fixed 0 1 1 0"
        };

        private static FrontRun PayOrder(params string[] answers) => new FrontRun(Order.Concat(new[] { "pay" }).Concat(answers).ToArray());

        [Fact]
        public void Start_registers_the_handlers_processors_and_menu_buttons_and_stop_removes_them()
        {
            // Run ends by stopping the plug-in, so list shows what was registered while it ran,
            // and Registrations shows what is left after the stop.
            var run = new FrontRun("list");

            Assert.Contains("plug-in started\n" +
                            "payment screen subscribed: True, screen changes subscribed: True\n" +
                            "barcode handlers: 1\n" +
                            "cheque task processors: ChequeTaskProcessor, TestTaskProcessor\n" +
                            "plug-in menu buttons: Keyboard test, Product picture, Custom scan\n" +
                            "plug-in stopped", run.Output);
            Assert.Equal("payment screen subscribed: False, screen changes subscribed: False\n" +
                         "barcode handlers: 0\n" +
                         "cheque task processors: \n" +
                         "plug-in menu buttons: ", run.Front.Registrations());
        }

        [Fact]
        public void Picks_of_30_and_20_add_a_flexible_discount_of_50_split_30_20_of_the_one_qualifying_type()
        {
            // 1 picks Flex, then item 1 gets 30 and item 2 gets 20. The empty answer closes the
            // item chooser, giving 30 + 20 = 50.
            var run = PayOrder("1", "1", "30", "2", "20", "");

            Assert.Contains("[Скидочные типы]\n  1. Flex\n[", run.Output);
            Assert.Contains("discount Flex: 50\n  item 1: 30\n  item 2: 20\nplug-in stopped", run.Output);
        }

        [Fact]
        public void Closing_the_type_chooser_applies_nothing()
        {
            var run = PayOrder("");

            Assert.Empty(run.Front.Order.Discounts);
            Assert.DoesNotContain("[Позиции]", run.Output);
        }

        [Fact]
        public void An_amount_that_does_not_parse_drops_its_pick_and_entering_zero_ends_the_picks()
        {
            // thirty doesn't parse, so item 1 gets nothing. Item 2 keeps 20, and picking item 1
            // again with 0 ends the picks.
            var run = PayOrder("1", "1", "thirty", "2", "20", "1", "0");

            Assert.Contains("discount Flex: 20\n  item 2: 20\nplug-in stopped", run.Output);
        }

        [Fact]
        public void A_compound_items_prefilled_sum_is_that_of_both_components_or_of_its_only_one()
        {
            // Empty answers at the amount keep the prefilled sums: 10 + 5 = 15 for item 3 and 12
            // for item 4, which makes 27.
            var run = PayOrder("1", "3", "", "4", "", "");

            Assert.Contains("[Выбирай сумму] 15\n", run.Output);
            Assert.Contains("discount Flex: 27\n  item 3: 15\n  item 4: 12\n", run.Output);
        }

        [Fact]
        public void Scans_are_logged_by_kind_never_consumed_and_not_handled_after_stop()
        {
            var run = new FrontRun("scan 0121abc", "scan 01abc", "scan 4601234567890");

            Assert.Contains("OnBarcodeScanned (Точно честный знак) Barcode: 0121abc\n", run.Log);
            Assert.Contains("OnBarcodeScanned (Возможно это честный знак) Barcode: 01abc\n", run.Log);
            Assert.Contains("OnBarcodeScanned Barcode: 4601234567890\n", run.Log);
            // The handler gives false for each scan, so each is reported as not consumed.
            Assert.Equal(3, run.Output.Split('\n').Count(line => line == "scan not consumed by 1 handler(s)"));
            // The constructor's run has already stopped the plug-in and removed its handler.
            run.Front.Execute("scan 0121abc");
            Assert.EndsWith("scan not consumed by 0 handler(s)\n", run.Output);
        }

        [Fact]
        public void Cash_register_operations_pass_through_both_processors_and_the_unlicensed_payment_system_is_logged()
        {
            var run = new FrontRun("item Soup 1 30", "xreport", "cheque");

            // The front refuses the licence, so registration throws. The plug-in logs the failure,
            // and the other processors still run.
            Assert.Contains("Payment processor TestoPayPaymentProcessor wasn't registered.\nResto.Front.Api.Exceptions.LicenseRestrictionException", run.Log);
            Assert.Contains("iiko-sdk-v8 0.5.1.3 started", run.Log);
            Assert.Contains("Call BeforeXReport\n", run.Log);
            Assert.Contains("Call AfterXReport\n", run.Log);
            Assert.Contains("Call BeforeDoCheckAction\n", run.Log);
            Assert.Contains("Call AfterDoCheckAction\n", run.Log);
            Assert.Contains("X report printed\ncheque 30 printed\n", run.Output);
        }

        [Fact]
        public void TestoPay_logs_its_calls_and_never_pays_silently()
        {
            var log = new LogLines();

            Assert.False(new TestoPayPaymentProcessor(log.Logger).CanPaySilently(10, null, Guid.Empty, null));
            Assert.Equal(new[] { "Call \"CanPaySilently\"" }, log);
        }
    }
}
