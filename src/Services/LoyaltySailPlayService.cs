/*
 * Sends one order to SailPlay as a purchase. The customer's phone comes from IOrderUserService,
 * and the phone, order id and sum go as query parameters to purchases/new/. The purchase object
 * from the answer is returned. An order without a phone, or a call that fails on the network or is
 * refused by SailPlay, gives null instead of an exception, so a caller can treat null as "not
 * sent".
 */
using System;
using System.Net;
using Newtonsoft.Json.Linq;
using Plugin.App.Interfaces;
using Resto.Front.Api.Data.Orders;
using Serilog;

namespace Plugin.App.Services
{
    /// <summary>
    /// Сервис программы лояльности SailPlay
    /// </summary>
    public class LoyaltySailPlayService : ILoyaltySailPlayService
    {
        private readonly SailPlayClient _client;
        private readonly IOrderUserService _orderUserService;
        private readonly ILogger _logger;

        /// <summary>
        /// Конструктор
        /// </summary>
        public LoyaltySailPlayService(SailPlayClient client, IOrderUserService orderUserService, ILogger logger)
        {
            _client = client;
            _orderUserService = orderUserService;
            _logger = logger;
        }

        /// <inheritdoc />
        public JObject SendOrder(IOrder order)
        {
            var phone = _orderUserService.GetUserPhone(order);
            // No phone means no customer to credit, so no request is made at all.
            if (string.IsNullOrEmpty(phone))
                return null;

            // The client throws InvalidOperationException when SailPlay answers with a non-ok
            // status, such as an unknown phone; only that and WebException are caught and logged,
            // and any other exception goes up to the caller. If the answer has no purchase field,
            // the cast gives null.
            try
            {
                return (JObject) _client.Get("purchases/new/",
                    ("user_phone", phone), ("order_num", order.Id), ("price", order.Sum))["purchase"];
            }
            catch (Exception e) when (e is WebException || e is InvalidOperationException)
            {
                _logger.Warning(e, "Заказ {OrderId} не отправлен в SailPlay", order.Id);
                return null;
            }
        }
    }
}
