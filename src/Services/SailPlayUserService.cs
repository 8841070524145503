/*
 * Fetches a phone's privileges from SailPlay's users/privileges/ method and maps the privileges
 * array to UserPrivilegeItem objects through Json.NET's case-insensitive property matching, so a
 * name field fills Name. An error status, as for an unknown phone, surfaces as the client's
 * InvalidOperationException; nothing here catches it.
 */
using System.Collections.Generic;
using Plugin.App.Interfaces;
using Plugin.App.Models.SailPlay;

namespace Plugin.App.Services
{
    /// <summary>
    /// Сервис клиентов SailPlay
    /// </summary>
    public class SailPlayUserService : ISailPlayUserService
    {
        private readonly SailPlayClient _client;

        /// <summary>
        /// Конструктор
        /// </summary>
        public SailPlayUserService(SailPlayClient client)
        {
            _client = client;
        }

        /// <inheritdoc />
        public IEnumerable<UserPrivilegeItem> GetUserPrivilegesByPhone(string phone) =>
            _client.Get("users/privileges/", ("user_phone", phone))["privileges"].ToObject<List<UserPrivilegeItem>>();
    }
}
