/*
 * Wires the plug-in when the host creates it. It reads SailPlay.json next to the plug-in assembly,
 * then registers the host's operation service, credentials from a PIN login, a file logger, a
 * SailPlayClient and the plug-in's services in an Autofac container. It stores that container in
 * PluginContext.Container, where workers, tests and view models resolve from. After the build it
 * resolves each registered type marked [Precreation], so those types are created at start-up.
 * Disposing the plug-in disposes the container and the disposable components it holds.
 */
using System;
using System.IO;
using Autofac;
using Newtonsoft.Json.Linq;
using Plugin.App.Interfaces;
using Plugin.App.Services;
using Plugin.App.Wpf.ViewModels.Loyalty;
using Plugin.App.Workers;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.Services;
using Resto.Front.Api;
using Serilog;
using Splat;
using ILogger = Serilog.ILogger;

namespace Plugin.App
{
    /// <summary>
    /// Плагин SailPlay, который создаёт iiko Front
    /// </summary>
    public sealed class SailPlayPlugin : IFrontPlugin
    {
        /// <summary>
        /// Конструктор: собирает контейнер плагина и создаёт типы с [Precreation]
        /// </summary>
        public SailPlayPlugin(IOperationService operationService)
        {
            // CodeBase gives a URI; LocalPath turns it into a file path, so settings and logs sit
            // beside the plug-in assembly rather than in the host's working directory.
            var directory = Path.GetDirectoryName(new Uri(typeof(SailPlayPlugin).Assembly.CodeBase).LocalPath);
            var settings = JObject.Parse(File.ReadAllText(Path.Combine(directory, "SailPlay.json")));
            var constants = new GeneralConstantsService();

            var builder = new ContainerBuilder();
            builder.RegisterInstance(constants).As<IGeneralConstantsService>();
            builder.RegisterInstance(operationService);
            // The PIN login runs once, at construction; every component that asks for ICredentials
            // gets this same instance.
            builder.RegisterInstance(operationService.AuthenticateByPin(constants.IikoUserPin));
            // shared: true lets several loggers or processes write the same log file at once.
            builder.RegisterInstance(new LoggerConfiguration()
                .WriteTo.File(Path.Combine(directory, "logs", "sailplay.log"), shared: true)
                .CreateLogger()).As<ILogger>();
            builder.RegisterInstance(new SailPlayClient((string) settings["SailPlayUrl"]));
            builder.RegisterType<OrderUserService>().As<IOrderUserService>();
            builder.RegisterType<LoyaltySailPlayService>().As<ILoyaltySailPlayService>();
            builder.RegisterType<SailPlayUserService>().As<ISailPlayUserService>();
            // SingleInstance makes start-up creation and every later Resolve<SendOrdersWorker>
            // share one worker object.
            builder.RegisterType<SendOrdersWorker>().SingleInstance();
            builder.RegisterType<UserPrivilegeViewModel>();
            PluginContext.Container = builder.Build();

            // Each implementation type carrying [Precreation] itself (inherit is false, so a base
            // class's attribute does not count) is resolved once; the result is discarded here, so
            // only single-instance types stay alive in the container.
            foreach (var registration in PluginContext.Container.ComponentRegistry.Registrations)
            {
                var type = registration.Activator.LimitType;
                if (type.IsDefined(typeof(PrecreationAttribute), false))
                    PluginContext.Container.Resolve(type);
            }

            // Registered in Splat's service locator, which is separate from the Autofac container.
            Locator.CurrentMutable.RegisterConstant(new ResourceService());
        }

        /// <inheritdoc />
        public void Dispose() => PluginContext.Container.Dispose();
    }
}
