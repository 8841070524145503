// Stand-in for the iiko Front host: a plain in-memory store of orders, products, order external data and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Editors.Stubs;
using Resto.Front.Api.Exceptions;

namespace Resto.Front.Api
{
    /// <summary>
    /// Хост iiko Front в памяти
    /// </summary>
    public class InMemoryOperationService : IOperationService
    {
        private readonly Dictionary<(Guid, string), string> _externalData = new Dictionary<(Guid, string), string>();

        public List<Order> Orders { get; } = new List<Order>();

        public List<Product> Products { get; } = new List<Product>();

        public List<string> Messages { get; } = new List<string>();

        /// <summary>
        /// Вход по пин-коду: стенд не ведёт пользователей и пускает любой пин
        /// </summary>
        public ICredentials AuthenticateByPin(string pin) => new Credentials();

        /// <summary>
        /// Удалённых и архивных заказов хост в памяти не держит
        /// </summary>
        public IReadOnlyList<IOrder> GetOrders(bool includeDeleted, bool includeArchived) => Orders.ToList();

        public IOrder GetOrderById(Guid id) =>
            Orders.FirstOrDefault(item => item.Id == id) ?? throw new EntityNotFoundException($"Заказ {id} не найден");

        public IProduct GetProductById(Guid id) =>
            Products.FirstOrDefault(item => item.Id == id) ?? throw new EntityNotFoundException($"Продукт {id} не найден");

        public string GetOrderExternalDataByKey(IOrder order, string key) =>
            _externalData.TryGetValue((GetOrderById(order.Id).Id, key), out var value) ? value : null;

        public void AddOrderExternalData(string key, string value, bool isPublic, IOrderStub order, ICredentials credentials) =>
            _externalData[(GetOrderById(order.Id).Id, key)] = value;

        public IReadOnlyList<IProduct> GetGroupModifiers(IProduct product, IProductSize productSize) =>
            ((Product) GetProductById(product.Id)).Modifiers;

        public IEditSession CreateEditSession() => new EditSession();

        public void SubmitChanges(ICredentials credentials, IEditSession editSession)
        {
            foreach (var (amount, product, orderStub) in ((EditSession) editSession).Added)
            {
                var order = (Order) GetOrderById(orderStub.Id);
                if (order.Status == OrderStatus.Closed)
                    throw new ConstraintViolationException($"Заказ {order.Id} закрыт");
                order.Items.Add(new OrderProductItem { Product = GetProductById(product.Id), Amount = amount });
            }
        }

        public void AddNotificationMessage(string message) => Messages.Add(message);

        public void AddWarningMessage(string message) => Messages.Add(message);

        public void AddErrorMessage(string message) => Messages.Add(message);

        private class Credentials : ICredentials
        {
        }

        private class EditSession : IEditSession
        {
            public List<(decimal, IProduct, IOrderStub)> Added { get; } = new List<(decimal, IProduct, IOrderStub)>();

            public void AddOrderProductItem(decimal amount, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize productSize) =>
                Added.Add((amount, product, order));
        }
    }

    public class Order : IOrder
    {
        public Guid Id { get; } = Guid.NewGuid();

        public OrderStatus Status { get; set; }

        public string CustomerPhone { get; set; }

        public List<IOrderGuestItem> Guests { get; } = new List<IOrderGuestItem> { new OrderGuestItem() };

        public List<IOrderProductItem> Items { get; } = new List<IOrderProductItem>();

        public decimal Sum => Items.Sum(item => item.Product.Price * item.Amount);

        IReadOnlyList<IOrderGuestItem> IOrder.Guests => Guests;

        IReadOnlyList<IOrderProductItem> IOrder.Items => Items;
    }

    public class OrderGuestItem : IOrderGuestItem
    {
        public Guid Id { get; } = Guid.NewGuid();
    }

    public class OrderProductItem : IOrderProductItem
    {
        public IProduct Product { get; set; }

        public decimal Amount { get; set; }
    }

    public class Product : IProduct
    {
        public Guid Id { get; } = Guid.NewGuid();

        public string Name { get; set; }

        public decimal Price { get; set; }

        public List<IProduct> Modifiers { get; } = new List<IProduct>();
    }
}
