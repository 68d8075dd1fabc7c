/*
 * Tests the plug-in's view models directly. LogLines captures each rendered log message. Keyboard
 * settings load through configuration services over a new temporary folder, product names come
 * from a StandInFront filled by Execute lines, and scanned codes arrive as text fed to a
 * DialogNotifyService.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Linq;
using Front;
using LazyCache;
using LazyCache.Providers;
using Microsoft.Extensions.Caching.Memory;
using Plugin.App.Models;
using Plugin.App.Services.Configs;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Models;
using Plugin.Sdk.Wpf.Services;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>Collects the messages of a logger.</summary>
    internal sealed class LogLines : List<string>, ILogEventSink
    {
        /// <summary>
        /// Each read builds a new logger, but all of them write into this same list.
        /// </summary>
        public ILogger Logger => new LoggerConfiguration().WriteTo.Sink(this).CreateLogger();

        /// <summary>
        /// RenderMessage puts string values in double quotes, so the expected scan messages quote
        /// the barcodes.
        /// </summary>
        public void Emit(LogEvent logEvent) => Add(logEvent.RenderMessage());
    }

    public class ScreenTests
    {
        private readonly LogLines _log = new LogLines();

        private KeyboardTestViewModel LoadKeyboardTest(string configsDirectory)
        {
            var terminal = new GeneralTerminalInfo(configsDirectory);
            // A fresh in-memory cache for each load, so the second load can't be served anything
            // the first one cached.
            var cache = new CachingService(new MemoryCacheProvider(new MemoryCache(new MemoryCacheOptions())));
            var viewModel = new KeyboardTestViewModel(_log.Logger, new KeyboardConfigurationService(terminal, cache, _log.Logger),
                new TestSdkConfigurationService(terminal, cache, _log.Logger), null, null, null);
            // Execute returns an observable, and Wait blocks until the load completes.
            viewModel.LoadConfigCommand.Execute().Wait();
            return viewModel;
        }

        [Fact]
        public void Keyboard_test_loads_what_both_files_hold_and_is_dark_when_none_is_saved()
        {
            var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Nothing is saved in the new folder, and the expected DarkMode is then true.
            Assert.True(LoadKeyboardTest(directory).DarkMode);

            var terminal = new GeneralTerminalInfo(directory);
            new KeyboardConfigurationService(terminal, new CachingService(), _log.Logger)
                .Save(new KeyboardConfig { IikoInput = "iiko input", PhoneNumber = "+7 900" });
            new TestSdkConfigurationService(terminal, new CachingService(), _log.Logger).Save(new TestSdkConfig { DarkMode = false });
            var viewModel = LoadKeyboardTest(directory);

            Assert.Equal("iiko input", viewModel.IikoInput1);
            Assert.Equal("+7 900", viewModel.PhoneNumber);
            // Only IikoInput and PhoneNumber were saved, and Input stays null.
            Assert.Null(viewModel.Input);
            Assert.False(viewModel.DarkMode);
        }

        [Fact]
        public void Product_picture_names_the_first_group_and_product_with_a_menu_image_or_says_none_was_found()
        {
            // With no script, output or configs folder, the front serves only as the source of
            // groups and products.
            var front = new StandInFront(null, null, null);
            var viewModel = new ProductPicViewModel(_log.Logger, null, null, front, null);
            viewModel.LoadConfigCommand.Execute().Wait();
            Assert.Equal("Не удалось найти продуктовую группу с картинкой", viewModel.ProdGroupName);
            Assert.Equal("Не удалось найти продукт с картинкой", viewModel.ProdName);

            // Hot and Pizza are the first lines ending in 1, ahead of Sweet and Cake.
            foreach (var line in new[] { "group Cold 0", "group Hot 1", "group Sweet 1", "product Soup 0", "product Pizza 1", "product Cake 1" })
                front.Execute(line);
            viewModel.LoadConfigCommand.Execute().Wait();

            Assert.Equal("Group name: Hot", viewModel.ProdGroupName);
            Assert.Equal("Product name: Pizza", viewModel.ProdName);
        }

        [Fact]
        public void Custom_scan_logs_each_code_that_the_dialog_reads_by_kind_and_drops_empty_ones()
        {
            var notifyService = new DialogNotifyService();
            var viewModel = new CustomScanViewModel(_log.Logger, null, null, null, notifyService);

            // Codes are split on carriage returns. The empty code at the start of the second read
            // is dropped, which leaves three messages in order.
            notifyService.Read("0121abc\r01abc\r");
            notifyService.Read("\r4601234567890\r");

            Assert.Equal(new[]
            {
                "\"OnScan\" (Точно честный знак) Barcode (our scanner): \"0121abc\"",
                "\"OnScan\" (Возможно это честный знак) Barcode (our scanner): \"01abc\"",
                "\"OnScan\" Barcode (our scanner): \"4601234567890\""
            }, _log);
        }
    }
}
