using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using TorvaRia.Backend;
using TorvaRia.Services;

namespace TorvaRia.Tests
{
    /// <summary>
    /// The web service stand-in on a free loopback port, with the add-in's settings pointed at it.
    /// </summary>
    public sealed class WebService : IDisposable
    {
        public const string User = "anna";
        public const string Password = "harbour-2026";

        public Server Server { get; private set; }

        public WebService()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var baseUri = $"http://127.0.0.1:{port}";
            Server = new Server(baseUri + "/", Path.Combine(Path.GetDirectoryName(typeof(WebService).Assembly.Location), "seed.json"));
            Server.Start();
            Config.Settings["baseURI"].Value = baseUri;
        }

        public async Task<ProjectMWClient> Client(int projectId = 7)
        {
            var token = await new LoginClient().Login(User, Password);
            return new ProjectMWClient(token, new Domain.Project(projectId, Server.Projects[projectId].Name, Server.Projects[projectId].Uri));
        }

        /// <summary>
        /// Waits for a worker's completion callback, failing instead of hanging when it never comes.
        /// </summary>
        public static async Task<T> Finished<T>(TaskCompletionSource<T> done)
        {
            if (await Task.WhenAny(done.Task, Task.Delay(TimeSpan.FromSeconds(10))) != done.Task)
                throw new TimeoutException("the worker did not finish");
            return await done.Task;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
