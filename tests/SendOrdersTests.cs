/*
 * Checks the order-sending worker against a local SailPlay server and the in-memory host. Each
 * test adds orders and creates SailPlayPlugin so that PluginContext.Container is built, then
 * resolves SendOrdersWorker and calls Elapsed directly instead of waiting for its timer. An order
 * counts as marked when its CheckSended external data equals "True". The SailPlay collection keeps
 * these tests from running in parallel with UserPrivilegeTests, since both share the static
 * container and the same server address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autofac;
using Newtonsoft.Json.Linq;
using Plugin.App;
using Plugin.App.Workers;
using Plugin.Sdk.Wpf;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Extensions;
using SailPlay;
using Xunit;

namespace Plugin.Tests
{
    [Collection("SailPlay")]
    public class SendOrdersTests
    {
        private const string KnownPhone = "79161234567";

        private readonly InMemoryOperationService _host = new InMemoryOperationService();
        private readonly Product _soup = new Product { Name = "Борщ", Price = 350 };

        public SendOrdersTests()
        {
            _host.Products.Add(_soup);
        }

        /// <summary>
        /// Also used by UserPrivilegeTests. SailPlay.json is read from the current directory, and
        /// the server knows only KnownPhone, so any other phone gets "user not found".
        /// </summary>
        internal static SailPlayServer StartSailPlay() => new SailPlayServer(
            (string) JObject.Parse(File.ReadAllText("SailPlay.json"))["SailPlayUrl"],
            new Dictionary<string, string[]> { [KnownPhone] = new[] { "Скидка 5%", "Бесплатный кофе" } });

        private Order AddOrder(OrderStatus status, string phone)
        {
            var order = new Order { Status = status, CustomerPhone = phone };
            // Two soups at 350 give every order a Sum of 700, the price the purchase test expects.
            order.Items.Add(new OrderProductItem { Product = _soup, Amount = 2 });
            _host.Orders.Add(order);
            return order;
        }

        private bool IsMarked(Order order) => _host.TryGetOrderExternalDataByKey(order, "CheckSended") == "True";

        [Fact]
        public void ClosedOrderOfKnownCustomerIsSentOnceAndMarked()
        {
            var closed = AddOrder(OrderStatus.Closed, KnownPhone);
            var open = AddOrder(OrderStatus.New, KnownPhone);
            var refused = AddOrder(OrderStatus.Closed, "79990000000");

            using (var sailPlay = StartSailPlay())
            using (new SailPlayPlugin(_host))
            {
                var worker = PluginContext.Container.Resolve<SendOrdersWorker>();
                // The second call checks that an order already sent is not sent again: the server
                // must still hold exactly one purchase.
                worker.Elapsed();
                worker.Elapsed();

                var purchase = Assert.Single(sailPlay.Purchases);
                // OrderNum is compared with Guid.ToString() because the id reaches the server as
                // query-string text.
                Assert.Equal((KnownPhone, closed.Id.ToString(), 700m), (purchase.Phone, purchase.OrderNum, purchase.Price));
                Assert.True(IsMarked(closed));
                Assert.False(IsMarked(open));
                Assert.False(IsMarked(refused));
            }
        }

        [Fact]
        public void NothingIsMarkedWhenSailPlayIsUnreachable()
        {
            var closed = AddOrder(OrderStatus.Closed, KnownPhone);

            // No server is started here, so the request fails on the network; the order must stay
            // unmarked.
            using (new SailPlayPlugin(_host))
            {
                PluginContext.Container.Resolve<SendOrdersWorker>().Elapsed();

                Assert.False(IsMarked(closed));
            }
        }
    }
}
