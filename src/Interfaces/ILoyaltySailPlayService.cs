using Newtonsoft.Json.Linq;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Interfaces
{
    /// <summary>
    /// Сервис программы лояльности SailPlay
    /// </summary>
    public interface ILoyaltySailPlayService
    {
        /// <summary>
        /// Отправить заказ в SailPlay как покупку; null, если заказ не отправлен
        /// </summary>
        JObject SendOrder(IOrder order);
    }
}
