using System;
using System.Net.Http;
using System.Text;
using drataVio.models;
using Newtonsoft.Json.Linq;

namespace drataVio.core.actions {

    public enum HttpMethod {
        Get,
        Post
    }

    public abstract class AResult { }

    public sealed class DefaultResult : AResult { }

    /// <summary>
    /// Where the game's server is: GAME_SERVER_URL, else the local one.
    /// </summary>
    public static class Server {
        public static string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8650/";
    }

    /// <summary>
    /// A request to the server: Run sends the action's name and parameters, applies the models of
    /// the answer, then calls back with the result. An error answer, or a request that fails,
    /// shows an error dialog instead.
    /// </summary>
    public abstract class AbstractAction<TResult> where TResult : AResult {

        private static readonly HttpClient _client = new HttpClient();

        private readonly string _name;
        private readonly HttpMethod _method;
        private readonly ActionButton _button;

        /// <summary>
        /// The action's parameters, set by each action's constructor.
        /// </summary>
        protected readonly JObject parameters = new JObject();

        protected AbstractAction(string name, HttpMethod method, ActionButton button = null) {
            _name = name;
            _method = method;
            _button = button;
        }

        public void Run(Action<TResult> onSuccess = null) {
            JObject answer;
            if (_button != null) {
                _button.SetInteractable(false);
            }
            try {
                answer = Send();
            } catch (HttpRequestException e) {
                answer = new JObject { ["error"] = e.Message };
            } finally {
                if (_button != null) {
                    _button.SetInteractable(true);
                }
            }

            var error = answer.Value<string>("error");
            if (error != null) {
                Dialog.Error(error, null);
                return;
            }
            Models.Apply(answer.Value<JObject>("models"));
            if (onSuccess != null) {
                onSuccess(answer["result"].ToObject<TResult>());
            }
        }

        /// <summary>
        /// Get sends the action and its parameters in the query, Post as a JSON body.
        /// </summary>
        private JObject Send() {
            HttpRequestMessage request;
            if (_method == HttpMethod.Get) {
                request = new HttpRequestMessage(System.Net.Http.HttpMethod.Get,
                    Server.url + "?action=" + Uri.EscapeDataString(_name) + "&params=" + Uri.EscapeDataString(parameters.ToString()));
            } else {
                request = new HttpRequestMessage(System.Net.Http.HttpMethod.Post, Server.url);
                var body = new JObject { ["action"] = _name, ["params"] = parameters };
                request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            }
            using (var response = _client.Send(request)) {
                using (var reader = new System.IO.StreamReader(response.Content.ReadAsStream())) {
                    return JObject.Parse(reader.ReadToEnd());
                }
            }
        }
    }
}
