/*
 * Fetches the user's active projects from the gateway API. Every request carries the bearer token
 * supplied at construction and asks for JSON:API media types.
 */
using System;
using RestSharp;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;

namespace TorvaRia.Services
{
    public class MGWClient
    {
        Client _client;
        string _token;

        public MGWClient(string token)
        {
            var baseURL = Config.Settings["baseURI"].Value;
            _token = token;
            _client = new Client(baseURL + "/mgw/api");
            _client.RestClient.AddDefaultHeader("Authorization", "Bearer " + token);
            _client.RestClient.AddDefaultHeader("Accept", "application/vnd.api+json");
            _client.RestClient.AddDefaultHeader("Content-Type", "application/vnd.api+json");
        }

        public async Task<IList<Domain.Project>> GetProjects()
        {
            // 1) Go get the project links
            var request = new RestSharp.RestRequest("v3/project-links", RestSharp.Method.GET);
            request.AddQueryParameter("filter[active]", "true");
            var response = await _client.RestClient.ExecuteTaskAsync(request);
            // The raw body goes straight to ProjectParser. The HTTP status is not checked, so an
            // error body reaches the parser as it is.
            var projects = Parsing.ProjectParser.ParseAll(response.Content);

            return projects.ToList();
        }
    }
}
