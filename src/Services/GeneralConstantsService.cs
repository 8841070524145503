using Plugin.Sdk.Interfaces;

namespace Plugin.App.Services
{
    /// <summary>
    /// Сервис для получения важных к конфигурации значений для плагина
    /// </summary>
    public sealed class GeneralConstantsService : IGeneralConstantsService
    {
        /// <summary>
        /// Актуальна версия плагина
        /// </summary>
        public const string Version = "0.2.8";

        /// <summary>
        /// Лицензия плагина
        /// </summary>
        public const int PluginLicense = 21016318;

        /// <inheritdoc />
        public int PluginLicenseModuleId => PluginLicense;

        /// <inheritdoc />
        public string IikoUserPin => "<USER_PIN>";

        /// <inheritdoc />
        public string ReleaseVersion => Version;

        /// <inheritdoc />
        public string SentryDsn => "https://<SENTRY_KEY>@sentry.vendor.example/73";

        /// <inheritdoc />
        public string ElkUrl => "https://crm4rest.elk.vendor.example";

        /// <inheritdoc />
        public string ProjectName => "iiko-vendor-sailplay";

        /// <inheritdoc />
        public string ReleaseType => "dev";
    }
}
