using System.Collections.Generic;
using Plugin.App.Models.SailPlay;

namespace Plugin.App.Interfaces
{
    /// <summary>
    /// Сервис клиентов SailPlay
    /// </summary>
    public interface ISailPlayUserService
    {
        /// <summary>
        /// Привилегии клиента по телефону
        /// </summary>
        IEnumerable<UserPrivilegeItem> GetUserPrivilegesByPhone(string phone);
    }
}
