using Plugin.App.Interfaces;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Services
{
    /// <summary>
    /// Сервис клиента заказа
    /// </summary>
    public class OrderUserService : IOrderUserService
    {
        /// <inheritdoc />
        public string GetUserPhone(IOrder order) => order.CustomerPhone;
    }
}
