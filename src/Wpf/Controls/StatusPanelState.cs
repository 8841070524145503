namespace Plugin.App.Wpf.Controls
{
    /// <summary>
    /// Статус статусной панели
    /// </summary>
    public enum StatusPanelState
    {
        /// <summary>
        /// None is zero, so an unset state reads as None.
        /// </summary>
        None,
        Info,
        Warning,
        Error
    }
}
