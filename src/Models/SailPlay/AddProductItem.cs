using System;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;

namespace Plugin.App.Models.SailPlay
{
    /// <summary>
    /// Продукт для кнопки добавления в заказ
    /// </summary>
    public class AddProductItem
    {
        /// <summary>
        /// Id продукта
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Цена
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Заказ, в который добавляется продукт
        /// </summary>
        public IOrder Order { get; set; }

        /// <summary>
        /// API iiko Front
        /// </summary>
        public IOperationService OperationService { get; set; }

        /// <summary>
        /// Учётные данные для изменения заказа
        /// </summary>
        public ICredentials Credentials { get; set; }
    }
}
