/*
 * Runs the plug-in the way iiko Front would, all in one process. It starts a local SailPlay server
 * on the address from SailPlay.json with two known phones, fills an in-memory host with two
 * products and four orders, creates SailPlayPlugin on that host and disposes it after 35 seconds.
 * It then prints the purchases the server recorded and each order with its CheckSended external
 * data. The plug-in's using block sits inside the server's, so the server keeps answering for the
 * plug-in's whole life and its purchases can still be read afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using Plugin.App;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Extensions;
using SailPlay;

namespace Example
{
    /// <summary>
    /// Делает то, что делает iiko Front: заполняет свой хост заказами, создаёт плагин и выгружает его
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // SailPlayUrl is the address the server listens on; the plug-in reads the same key
            // from a file of this name beside its own assembly, so both sides meet at one URL.
            var settings = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SailPlay.json")));
            // Only these two phones are known to the server; a request for any other phone, such
            // as 79990000000 below, gets a "user not found" error.
            var users = new Dictionary<string, string[]>
            {
                ["79161234567"] = new[] { "Скидка 5%" },
                ["79037654321"] = new[] { "Бесплатный кофе", "Скидка 10%" }
            };

            using (var sailPlay = new SailPlayServer((string) settings["SailPlayUrl"], users))
            {
                var host = new InMemoryOperationService();
                var soup = new Product { Name = "Борщ", Price = 350 };
                var coffee = new Product { Name = "Капучино", Price = 180 };
                host.Products.AddRange(new[] { soup, coffee });
                // The orders cover each case: a closed order of a known phone (2 × 350 + 1 × 180 =
                // 880), another known phone with three coffees (3 × 180 = 540), a closed order of
                // an unknown phone and a still-open order.
                host.Orders.AddRange(new[]
                {
                    Order(OrderStatus.Closed, "79161234567", (soup, 2), (coffee, 1)),
                    Order(OrderStatus.Closed, "79037654321", (coffee, 3)),
                    Order(OrderStatus.Closed, "79990000000", (soup, 1)),
                    Order(OrderStatus.New, "79161234567", (coffee, 1))
                });

                // Creating the plug-in builds its container and resolves its [Precreation] types;
                // the sleep gives the worker time to run before disposal tears the container down.
                using (new SailPlayPlugin(host))
                {
                    Console.WriteLine("SailPlayPlugin запущен, ждём первый проход воркера...");
                    Thread.Sleep(TimeSpan.FromSeconds(35));
                }

                Console.WriteLine("Покупки в SailPlay:");
                foreach (var purchase in sailPlay.Purchases)
                    Console.WriteLine($"  {purchase.Phone}: заказ {purchase.OrderNum}, сумма {purchase.Price}");

                Console.WriteLine("Заказы:");
                // TryGetOrderExternalDataByKey yields null when the order has no CheckSended
                // entry, which prints as "нет".
                foreach (var order in host.Orders)
                    Console.WriteLine($"  {order.Id} {order.Status} {order.CustomerPhone} сумма {order.Sum}: " +
                        $"CheckSended={host.TryGetOrderExternalDataByKey(order, "CheckSended") ?? "нет"}");
            }
        }

        /// <summary>
        /// Sum is derived from the items, so an order's total always follows from its products'
        /// prices times the amounts given here.
        /// </summary>
        private static Order Order(OrderStatus status, string phone, params (Product Product, decimal Amount)[] items)
        {
            var order = new Order { Status = status, CustomerPhone = phone };
            foreach (var (product, amount) in items)
                order.Items.Add(new OrderProductItem { Product = product, Amount = amount });
            return order;
        }
    }
}
