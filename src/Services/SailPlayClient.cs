using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Plugin.App.Services
{
    /// <summary>
    /// Запросы к API SailPlay
    /// </summary>
    public class SailPlayClient
    {
        private readonly string _url;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="url">Адрес API SailPlay из настроек</param>
        public SailPlayClient(string url)
        {
            _url = url;
        }

        /// <summary>
        /// GET-запрос к методу SailPlay; ответ со статусом error бросает InvalidOperationException
        /// </summary>
        public JObject Get(string method, params (string Name, object Value)[] parameters)
        {
            // Values are formatted with the invariant culture, so 700.5 stays "700.5" on any
            // machine. Names are not escaped.
            var query = string.Join("&", parameters.Select(item =>
                item.Name + "=" + Uri.EscapeDataString(Convert.ToString(item.Value, CultureInfo.InvariantCulture))));

            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                // _url must end with "/" and method must not start with one, as in ".../api/v2/" +
                // "purchases/new/".
                var answer = JObject.Parse(client.DownloadString(_url + method + "?" + query));
                // Any status other than "ok", including a missing one, throws.
                if ((string) answer["status"] != "ok")
                    throw new InvalidOperationException($"SailPlay {method}: {answer["message"]}");

                return answer;
            }
        }
    }
}
