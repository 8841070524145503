/*
 * Periodically sends closed orders to the loyalty service and flags each accepted order with the
 * "CheckSended" external-data key, so that later ticks skip it. The base worker is named after
 * this class and given a 30-second interval, and the constructor starts it at once, so Elapsed
 * runs on each tick. Each order is read from the operation service and checked by CheckSended.
 * Orders not yet flagged are sent through LoyaltyService, and only a non-null send result leads to
 * AsSended writing the flag.
 */
using System;
using System.Linq;
using Autofac;
using Awesome.Worker.Base;
using Plugin.App.Interfaces;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Wpf;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Extensions;
using Serilog;

namespace Plugin.App.Workers
{
    /// <summary>
    /// Воркер для отправки данных по заказу
    /// </summary>
    [Precreation]
    public class SendOrdersWorker : BaseWorker, Plugin.Sdk.Interfaces.IWorker
    {
        private readonly ICredentials _credentials;
        private readonly IOperationService _operationService;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="logger"></param>
        public SendOrdersWorker(ILogger logger, ICredentials credentials, IOperationService operationService) :
            base(
                nameof(SendOrdersWorker),
                TimeSpan.FromSeconds(30),
                false,
                logger)
        {
            _credentials = credentials;
            _operationService = operationService;
            Start();
        }

        /// <summary>
        /// Resolved from the plugin container on every access rather than held in a field.
        /// </summary>
        public ILoyaltySailPlayService LoyaltyService =>
            PluginContext.Container.Resolve<ILoyaltySailPlayService>();

        /// <summary>
        /// Action
        /// </summary>
        public override void Elapsed()
        {
            try
            {
                // The query is deferred, so both Any and ToList run the filters again and read
                // each order's flag a second time.
                var orders = _operationService
                    .GetOrders(false, false)
                    .Where(item => item.Status == OrderStatus.Closed)
                    .Where(item => !CheckSended(item));

                if (orders.Any())
                {
                    // An exception from any one order ends the whole batch for this tick. Orders
                    // that were not flagged are picked up again on the next tick.
                    orders.ToList().ForEach(item =>
                    {
                        var sendResult = LoyaltyService.SendOrder(item);
                        
                        if (sendResult != null)
                        {
                            AsSended(item);
                        }
                    });
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
            }
        }

        private bool CheckSended(IOrder order)
        {
            var externalDataValue = _operationService.TryGetOrderExternalDataByKey(
                order, "CheckSended");

            // A missing or unparsable value counts as not sent. The value "True" written by
            // AsSended parses back to true.
            if (bool.TryParse(externalDataValue, out var result))
                return result;

            return false;
        }

        private void AsSended(IOrder order)
        {
            order = _operationService.TryGetOrderById(order.Id);
            // Не помечаем заказ, если он не найден в системе
            if (order == null)
                return;
            
            _operationService.AddOrderExternalData("CheckSended", true.ToString(), false, order, _credentials);
        }
    }
}
