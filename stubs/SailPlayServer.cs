// Stand-in for the SailPlay loyalty server: an HTTP server on the address it is given, answering from the users handed to it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace SailPlay
{
    /// <summary>
    /// Сервер SailPlay в памяти
    /// </summary>
    public class SailPlayServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly IDictionary<string, string[]> _users;
        private readonly List<Purchase> _purchases = new List<Purchase>();

        /// <param name="url">Адрес API, например http://127.0.0.1:18730/api/v2/</param>
        /// <param name="users">Клиенты: телефон → названия привилегий</param>
        public SailPlayServer(string url, IDictionary<string, string[]> users)
        {
            _users = users;
            _listener.Prefixes.Add(url);
            _listener.Start();
            Task.Run(Serve);
        }

        /// <summary>
        /// Записанные покупки
        /// </summary>
        public IReadOnlyList<Purchase> Purchases
        {
            get
            {
                lock (_purchases)
                    return _purchases.ToList();
            }
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                    return;
                }

                var body = Encoding.UTF8.GetBytes(Answer(context.Request).ToString());
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private JObject Answer(HttpListenerRequest request)
        {
            var query = request.QueryString;
            var phone = query["user_phone"];
            if (phone == null || !_users.ContainsKey(phone))
                return Error("user not found");

            if (request.Url.AbsolutePath.EndsWith("/purchases/new/"))
            {
                if (query["order_num"] == null
                    || !decimal.TryParse(query["price"], NumberStyles.Number, CultureInfo.InvariantCulture, out var price))
                    return Error("order_num and price are required");

                Purchase purchase;
                lock (_purchases)
                {
                    purchase = new Purchase { Id = _purchases.Count + 1, Phone = phone, OrderNum = query["order_num"], Price = price };
                    _purchases.Add(purchase);
                }

                return new JObject { ["status"] = "ok", ["purchase"] = JObject.FromObject(purchase) };
            }

            if (request.Url.AbsolutePath.EndsWith("/users/privileges/"))
                return new JObject
                {
                    ["status"] = "ok",
                    ["privileges"] = new JArray(_users[phone].Select(name => new JObject { ["name"] = name }))
                };

            return Error("unknown method");
        }

        private static JObject Error(string message) => new JObject { ["status"] = "error", ["message"] = message };

        public void Dispose() => _listener.Close();
    }

    /// <summary>
    /// Покупка в SailPlay
    /// </summary>
    public class Purchase
    {
        public int Id { get; set; }

        public string Phone { get; set; }

        public string OrderNum { get; set; }

        public decimal Price { get; set; }
    }
}
