// Stand-in for the maker's plug-in SDK (Plugin.Sdk): only the members that the plug-in calls.
using System;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using ReactiveUI;

namespace Plugin.Sdk.Interfaces
{
    /// <summary>
    /// Значения конфигурации плагина
    /// </summary>
    public interface IGeneralConstantsService
    {
        int PluginLicenseModuleId { get; }

        string IikoUserPin { get; }

        string ReleaseVersion { get; }

        string SentryDsn { get; }

        string ElkUrl { get; }

        string ProjectName { get; }

        string ReleaseType { get; }
    }

    /// <summary>
    /// Воркер плагина
    /// </summary>
    public interface IWorker : IDisposable
    {
    }
}

namespace Plugin.Sdk.Attributes
{
    /// <summary>
    /// Тип создаётся при старте плагина
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrecreationAttribute : Attribute
    {
    }
}

namespace Plugin.Sdk.Wpf
{
    /// <summary>
    /// Контекст плагина
    /// </summary>
    public static class PluginContext
    {
        public static IContainer Container { get; set; }
    }
}

namespace Plugin.Sdk.Wpf.Services
{
    /// <summary>
    /// Ресурсы SDK для контролов
    /// </summary>
    public class ResourceService
    {
        /// <summary>
        /// Добавляет тему SDK в ресурсы контрола; тема здесь пустая
        /// </summary>
        public void SetTheme(ResourceDictionary resources) => resources.MergedDictionaries.Add(new ResourceDictionary());
    }
}

namespace Plugin.Sdk.Wpf.ViewModels
{
    /// <summary>
    /// Экран с навигацией
    /// </summary>
    public class AppRouterScreen : ReactiveObject, IScreen
    {
        public AppRouterScreen(DispatcherObject view)
        {
            View = view;
        }

        public DispatcherObject View { get; }

        public RoutingState Router { get; } = new RoutingState();
    }
}
