/*
 * Exchanges a user name and password for an identity token by posting them to the v2 login
 * endpoint. Login returns null when the response carries no parsable token.
 */
using System;
using System.Threading.Tasks;

namespace TorvaRia.Services
{
    public class LoginClient
    {
        public class AuthInfo
        {
            public string IdToken { get; set; }
        }

        private Client _client;
        public LoginClient()
        {
            var baseURL = Config.Settings["baseURI"].Value;
            // Unlike the other clients, no bearer header is set here, as no token exists yet.
            _client = new Client(baseURL + "/mgw/api/v2");
        }

        public async Task<string> Login(string username, string password)
        {
            var request = new RestSharp.RestRequest("login", RestSharp.Method.POST);
            request.AddJsonBody(new { username = username, password = password });
            var response = await _client.RestClient.ExecuteTaskAsync<AuthInfo>(request);

            return response.Data?.IdToken;
        }
    }
}
