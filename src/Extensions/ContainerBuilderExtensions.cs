/*
 * Registers every type in an assembly that implements IPaymentProcessor as an Autofac singleton.
 * When Autofac first creates an instance, that processor is also registered as a payment system
 * with the front API, and the returned disposable is added to the caller's composite. Registration
 * errors are logged rather than thrown. The builder is returned so calls can be chained.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Autofac.Features.Scanning;
using Resto.Front.Api;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Exceptions;
using Serilog;

namespace Plugin.App.Extensions
{
    public static class ContainerBuilderExtensions
    {
        public static ContainerBuilder AddAndRegisterTestPaymentProcessor(this ContainerBuilder builder, Assembly assembly, CompositeDisposable subscription) 
        {
            builder.RegisterAssemblyTypes(assembly)
                .Where(type => typeof(IPaymentProcessor).IsAssignableFrom(type))
                .SingleInstance()
                .OnActivated(args =>
                {
                    var logger = args.Context.Resolve<ILogger>();
                    // The Where filter already limits registration to IPaymentProcessor types.
                    var instance = args.Instance as IPaymentProcessor;
                    try
                    {
                        // Putting the registration in the caller's composite lets disposing that
                        // composite undo it.
                        subscription.Add(PluginContext.Operations.RegisterPaymentSystem(instance, true, FiscalPaymentTypeGroup.Default));
                        logger.Information("Payment processor {ProcessorName} was registered.", instance.GetType().Name);
                    }
                    catch (LicenseRestrictionException exception)
                    {
                        // A license restriction is logged at information level, and activation
                        // still completes.
                        logger.Information(exception, "Payment processor {ProcessorName} wasn't registered.", instance.GetType().Name);
                    }
                    catch (PaymentSystemRegistrationException)
                    {
                        // A second registration of the same processor is logged and otherwise
                        // ignored.
                        logger.Information("Payment processor {ProcessorName} already registered.", instance.GetType().Name);
                    }
                    catch (Exception e)
                    {
                        // Any other failure is logged and swallowed, so resolving the processor
                        // still succeeds.
                        logger.Error(e, e.Message);
                    }
                });
            return builder;
        }
    }
}
