using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Interfaces
{
    /// <summary>
    /// Сервис клиента заказа
    /// </summary>
    public interface IOrderUserService
    {
        /// <summary>
        /// Телефон клиента заказа, null если клиента нет
        /// </summary>
        string GetUserPhone(IOrder order);
    }
}
