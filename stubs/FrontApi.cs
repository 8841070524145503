// Stand-in for the iiko Front plug-in API (Resto.Front.Api): only the members that the plug-in calls.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Editors.Stubs;
using Resto.Front.Api.Exceptions;

namespace Resto.Front.Api
{
    /// <summary>
    /// Плагин, который создаёт iiko Front
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>
    /// Операции iiko Front
    /// </summary>
    public interface IOperationService
    {
        ICredentials AuthenticateByPin(string pin);

        IReadOnlyList<IOrder> GetOrders(bool includeDeleted, bool includeArchived);

        IOrder GetOrderById(Guid id);

        string GetOrderExternalDataByKey(IOrder order, string key);

        void AddOrderExternalData(string key, string value, bool isPublic, IOrderStub order, ICredentials credentials);

        IProduct GetProductById(Guid id);

        IReadOnlyList<IProduct> GetGroupModifiers(IProduct product, IProductSize productSize);

        IEditSession CreateEditSession();

        void SubmitChanges(ICredentials credentials, IEditSession editSession);

        void AddNotificationMessage(string message);

        void AddWarningMessage(string message);

        void AddErrorMessage(string message);
    }
}

namespace Resto.Front.Api.Extensions
{
    /// <summary>
    /// Запросы, которые вместо EntityNotFoundException дают null
    /// </summary>
    public static class OperationServiceExtensions
    {
        public static IOrder TryGetOrderById(this IOperationService service, Guid id)
        {
            try
            {
                return service.GetOrderById(id);
            }
            catch (EntityNotFoundException)
            {
                return null;
            }
        }

        public static string TryGetOrderExternalDataByKey(this IOperationService service, IOrder order, string key)
        {
            try
            {
                return service.GetOrderExternalDataByKey(order, key);
            }
            catch (EntityNotFoundException)
            {
                return null;
            }
        }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public enum OrderStatus
    {
        New,
        Bill,
        Closed
    }

    public interface IOrder : IOrderStub
    {
        OrderStatus Status { get; }

        IReadOnlyList<IOrderGuestItem> Guests { get; }

        IReadOnlyList<IOrderProductItem> Items { get; }

        /// <summary>
        /// Сумма позиций заказа
        /// </summary>
        decimal Sum { get; }

        /// <summary>
        /// Телефон клиента заказа, null если клиента нет
        /// </summary>
        string CustomerPhone { get; }
    }

    public interface IOrderGuestItem : IOrderGuestItemStub
    {
    }

    public interface IOrderProductItem
    {
        IProduct Product { get; }

        decimal Amount { get; }
    }
}

namespace Resto.Front.Api.Data.Assortment
{
    public interface IProduct
    {
        Guid Id { get; }

        string Name { get; }

        decimal Price { get; }
    }

    public interface IProductSize
    {
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface ICredentials
    {
    }
}

namespace Resto.Front.Api.Editors
{
    /// <summary>
    /// Сессия изменений, применяется через SubmitChanges
    /// </summary>
    public interface IEditSession
    {
        void AddOrderProductItem(decimal amount, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize productSize);
    }
}

namespace Resto.Front.Api.Editors.Stubs
{
    public interface IOrderStub
    {
        Guid Id { get; }
    }

    public interface IOrderGuestItemStub
    {
        Guid Id { get; }
    }
}

namespace Resto.Front.Api.Exceptions
{
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(string message) : base(message)
        {
        }
    }

    public class ConstraintViolationException : Exception
    {
        public ConstraintViolationException(string message) : base(message)
        {
        }
    }
}
