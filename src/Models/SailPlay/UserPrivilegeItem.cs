namespace Plugin.App.Models.SailPlay
{
    /// <summary>
    /// Привилегия клиента SailPlay
    /// </summary>
    public class UserPrivilegeItem
    {
        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }
    }
}
