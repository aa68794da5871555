// Stand-in for the TorvaRia web service (not the real one): an HttpListener that answers the add-in's
// JSON:API calls and keeps in memory what it is sent, starting from a seed file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorvaRia.Backend
{
    public class Folder { public int Id; public string Name; public int? Parent; }
    public class Building { public int Id; public string Name; }
    public class Ticket { public Guid Id; public string Name; public int Filesize; public byte[] Bytes; }
    public class Document { public int Id; public string Filename; public int Folder; public Ticket Ticket; public List<int> Labels; }
    public class Revision { public int Id; public Document Document; public Ticket Ticket; }
    public class LabelGroup { public int Id; public string Name; public List<int> Labels = new List<int>(); }
    public class Label { public int Id; public string Name; public int Group; }
    public class IfcFile { public int Building; public int Document; public string Layer; }
    public class ConverterJob { public int Id; public int Building; public string Layer; }

    public class Project
    {
        public int Id;
        public string Name;
        [JsonProperty("project-uri")] public string Uri;
        public bool Active;
        public List<Building> Buildings = new List<Building>();
        public List<Folder> Folders = new List<Folder>();
        public List<Document> Documents = new List<Document>();
        public List<Revision> Revisions = new List<Revision>();
        public List<LabelGroup> LabelGroups = new List<LabelGroup>();
        public List<Label> Labels = new List<Label>();
        public List<IfcFile> IfcFiles = new List<IfcFile>();
        public List<ConverterJob> ConverterJobs = new List<ConverterJob>();
    }

    /// <summary>
    /// Answers one request at a time; an error status carries a JSON:API errors body.
    /// </summary>
    public class Server : IDisposable
    {
        class Reject : Exception
        {
            public int Status;
            public Reject(int status, string message) : base(message) { Status = status; }
        }

        #pragma warning disable CS0649 // filled by the seed file
        class User { public string Username; public string Password; }
        class Seed { public List<User> Users; public List<Project> Projects; }
        #pragma warning restore CS0649

        readonly HttpListener _listener = new HttpListener();
        readonly List<User> _users;
        readonly HashSet<string> _tokens = new HashSet<string>();
        readonly Dictionary<Guid, Ticket> _tickets = new Dictionary<Guid, Ticket>();
        int _nextId = 10;

        public Dictionary<int, Project> Projects { get; private set; }

        public Server(string prefix, string seedPath)
        {
            var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath));
            _users = seed.Users;
            Projects = seed.Projects.ToDictionary(x => x.Id);
            _listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        /// <summary>
        /// Requests are taken one at a time: the next is awaited once this one is answered. A
        /// dropped connection ends only its own request; closing the listener ends the chain.
        /// </summary>
        void OnRequest(IAsyncResult result)
        {
            try
            {
                Handle(_listener.EndGetContext(result));
            }
            catch (Exception)
            {
            }

            if (_listener.IsListening)
                _listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        void Handle(HttpListenerContext context)
        {
            int status = 200;
            JToken reply;
            try
            {
                reply = Route(context.Request, ref status);
            }
            catch (Exception e)
            {
                status = e is Reject r ? r.Status : 400;
                Console.WriteLine($"rejected {context.Request.HttpMethod} {context.Request.Url.AbsolutePath} ({status}): {e.Message}");
                reply = new JObject { ["errors"] = new JArray(new JObject { ["status"] = status.ToString(), ["detail"] = e.Message }) };
            }

            // Like a storage service, an upload is answered with an empty body.
            var bytes = reply == null ? new byte[0] : Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/vnd.api+json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The stub never reads the request's Content-Type or Accept header, so it does not answer
        /// 415 or 406, which JSON:API asks of a server when those media types carry parameters.
        /// </summary>
        JToken Route(HttpListenerRequest request, ref int status)
        {
            var method = request.HttpMethod;
            var path = request.Url.AbsolutePath.Trim('/').Split('/');
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }

            if (method == "POST" && string.Join("/", path) == "mgw/api/v2/login")
            {
                var login = JObject.Parse(Encoding.UTF8.GetString(body));
                if (!_users.Any(x => x.Username == (string)login["username"] && x.Password == (string)login["password"]))
                    throw new Reject(401, "unknown user or wrong password");
                var token = Guid.NewGuid().ToString("N");
                _tokens.Add(token);
                return new JObject { ["idToken"] = token };
            }

            if (method == "PUT" && path.Length == 2 && path[0] == "s3")
            {
                if (!Guid.TryParse(path[1], out Guid id) || !_tickets.ContainsKey(id))
                    throw new Reject(404, "unknown upload ticket");
                _tickets[id].Bytes = body;
                Console.WriteLine($"stored upload {id}: {body.Length} bytes");
                return null;
            }

            if (method == "GET" && string.Join("/", path) == "mgw/api/v3/project-links")
            {
                Authorize(request);
                var active = request.QueryString["filter[active]"] == "true";
                return List(Projects.Values.Where(x => x.Active || !active).Select(x => Item("project-links", x.Id,
                    new JObject { ["name"] = x.Name, ["project-uri"] = x.Uri })));
            }

            if (path.Length >= 5 && path[0].StartsWith("project-") && string.Join("/", path, 1, 3) == "api/v1/v2")
            {
                if (!int.TryParse(path[0].Substring("project-".Length), out int projectId) || !Projects.ContainsKey(projectId))
                    throw new Reject(404, "unknown project");
                Authorize(request);
                var project = Projects[projectId];
                var resource = method + " " + string.Join("/", path, 4, Math.Min(path.Length - 4, 1));
                var data = body.Length > 0 ? (JObject)JObject.Parse(Encoding.UTF8.GetString(body))["data"] : null;
                // Every created resource is answered with 201 and the new item, but with no
                // Location header, which JSON:API recommends on a 201 for a created resource.
                if (method == "POST")
                    status = 201;
                switch (resource)
                {
                    case "GET folders": return List(project.Folders.Select(FolderItem));
                    case "GET buildings": return List(project.Buildings.Select(x => Item("buildings", x.Id, new JObject { ["name"] = x.Name })));
                    case "GET documents": return List(Documents(project, request.QueryString["filter[folder]"]).Select(DocumentItem));
                    case "GET label-groups": return List(project.LabelGroups.Select(LabelGroupItem));
                    case "GET document-labels" when path.Length == 6: return One(LabelItem(FindLabel(project, path[5])));
                    case "POST upload-tickets": return One(CreateTicket(data, request.Url.GetLeftPart(UriPartial.Authority)));
                    case "POST documents": return One(DocumentItem(CreateDocument(project, data)));
                    case "POST document-revisions": return One(CreateRevision(project, data));
                    case "POST label-groups": return One(LabelGroupItem(CreateLabelGroup(project, data)));
                    case "POST document-labels": return One(LabelItem(CreateLabel(project, data)));
                    case "POST ifc-files": return One(CreateIfcFile(project, data));
                    case "POST converter-jobs": return One(CreateConverterJob(project, data));
                }
            }

            throw new Reject(404, "no such endpoint: " + method + " " + request.Url.AbsolutePath);
        }

        void Authorize(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"] ?? "";
            if (!header.StartsWith("Bearer ") || !_tokens.Contains(header.Substring("Bearer ".Length)))
                throw new Reject(401, "a valid bearer token is needed");
        }

        static IEnumerable<Document> Documents(Project project, string folder)
        {
            return folder == null ? project.Documents : project.Documents.Where(x => x.Folder.ToString() == folder);
        }

        static Label FindLabel(Project project, string id)
        {
            var label = project.Labels.FirstOrDefault(x => x.Id.ToString() == id);
            if (label == null)
                throw new Reject(404, "unknown label " + id);
            return label;
        }

        JObject CreateTicket(JObject data, string baseUri)
        {
            var ticket = new Ticket { Id = Guid.NewGuid(), Name = (string)data["attributes"]["name"], Filesize = (int)data["attributes"]["filesize"] };
            _tickets.Add(ticket.Id, ticket);
            Console.WriteLine($"stored upload-ticket {ticket.Id} for {ticket.Name} ({ticket.Filesize} bytes)");
            return Item("upload-tickets", ticket.Id, new JObject { ["presigned-url"] = baseUri + "/s3/" + ticket.Id });
        }

        /// <summary>
        /// The ticket must have received exactly the file size that the new object states.
        /// </summary>
        Ticket UploadedTicket(JObject data)
        {
            var id = Guid.Parse((string)data["relationships"]["upload-ticket"]["data"]["id"]);
            var filesize = (int)data["attributes"]["filesize"];
            if (!_tickets.TryGetValue(id, out Ticket ticket) || ticket.Bytes == null || ticket.Bytes.Length != filesize)
                throw new Reject(422, $"upload ticket {id} holds no upload of {filesize} bytes");
            return ticket;
        }

        Document CreateDocument(Project project, JObject data)
        {
            var ticket = UploadedTicket(data);
            var folder = int.Parse((string)data["relationships"]["parent"]["data"]["id"]);
            var labels = data["relationships"]["labels"]["data"].Select(x => int.Parse((string)x["id"])).ToList();
            if (folder != 0 && !project.Folders.Any(x => x.Id == folder))
                throw new Reject(422, "unknown folder " + folder);
            if (labels.Any(x => !project.Labels.Any(y => y.Id == x)))
                throw new Reject(422, "unknown label");
            var document = new Document { Id = ++_nextId, Filename = (string)data["attributes"]["filename"], Folder = folder, Ticket = ticket, Labels = labels };
            project.Documents.Add(document);
            Console.WriteLine($"stored document {document.Id} {document.Filename} in folder {folder}, labels [{string.Join(",", labels)}]");
            return document;
        }

        JObject CreateRevision(Project project, JObject data)
        {
            var ticket = UploadedTicket(data);
            var id = (string)data["relationships"]["document"]["data"]["id"];
            var document = project.Documents.FirstOrDefault(x => x.Id.ToString() == id);
            if (document == null)
                throw new Reject(422, "unknown document " + id);
            var revision = new Revision { Id = ++_nextId, Document = document, Ticket = ticket };
            project.Revisions.Add(revision);
            Console.WriteLine($"stored document-revision {revision.Id} of document {document.Id} {document.Filename}");
            return Item("document-revisions", revision.Id, new JObject { ["filesize"] = ticket.Bytes.Length });
        }

        LabelGroup CreateLabelGroup(Project project, JObject data)
        {
            var group = new LabelGroup { Id = ++_nextId, Name = (string)data["attributes"]["name"] };
            project.LabelGroups.Add(group);
            Console.WriteLine($"stored label-group {group.Id} {group.Name}");
            return group;
        }

        Label CreateLabel(Project project, JObject data)
        {
            var groupId = (string)data["relationships"]["label-group"]["data"]["id"];
            var group = project.LabelGroups.FirstOrDefault(x => x.Id.ToString() == groupId);
            if (group == null)
                throw new Reject(422, "unknown label group " + groupId);
            var label = new Label { Id = ++_nextId, Name = (string)data["attributes"]["name"], Group = group.Id };
            project.Labels.Add(label);
            group.Labels.Add(label.Id);
            Console.WriteLine($"stored document-label {label.Id} {label.Name} in group {group.Name}");
            return label;
        }

        /// <summary>
        /// The id is "building-document" or "building-revision"; the layer is made from the
        /// document's file name.
        /// </summary>
        JObject CreateIfcFile(Project project, JObject data)
        {
            var ids = ((string)data["id"]).Split('-');
            var building = project.Buildings.FirstOrDefault(x => x.Id.ToString() == ids[0]);
            var document = project.Documents.FirstOrDefault(x => x.Id.ToString() == ids.Last())
                ?? project.Revisions.FirstOrDefault(x => x.Id.ToString() == ids.Last())?.Document;
            if (ids.Length != 2 || building == null || document == null)
                throw new Reject(422, "unknown building or document: " + data["id"]);
            var file = new IfcFile { Building = building.Id, Document = document.Id, Layer = $"{Path.GetFileNameWithoutExtension(document.Filename)}-{document.Id}" };
            project.IfcFiles.Add(file);
            Console.WriteLine($"stored ifc-file {data["id"]} layer {file.Layer}");
            return Item("ifc-files", data["id"], new JObject { ["layer"] = file.Layer });
        }

        JObject CreateConverterJob(Project project, JObject data)
        {
            var layer = (string)data["attributes"]["floorplan-layer"];
            var building = int.Parse((string)data["relationships"]["building"]["data"]["id"]);
            if (!project.IfcFiles.Any(x => x.Building == building && x.Layer == layer))
                throw new Reject(422, $"layer {layer} is no ifc-file of building {building}");
            var job = new ConverterJob { Id = ++_nextId, Building = building, Layer = layer };
            project.ConverterJobs.Add(job);
            Console.WriteLine($"stored converter-job {job.Id} for building {building}, layer {layer}");
            return Item("converter-jobs", job.Id, new JObject { ["floorplan-layer"] = layer });
        }

        static JObject FolderItem(Folder x)
        {
            var parent = x.Parent.HasValue ? Reference("folders", x.Parent.Value) : null;
            return Item("folders", x.Id, new JObject { ["name"] = x.Name }, new JObject { ["parent"] = new JObject { ["data"] = parent } });
        }

        static JObject DocumentItem(Document x)
        {
            return Item("documents", x.Id, new JObject { ["filename"] = x.Filename, ["filesize"] = x.Ticket.Bytes.Length },
                new JObject { ["labels"] = new JObject { ["data"] = new JArray(x.Labels.Select(y => Reference("document-labels", y))) } });
        }

        static JObject LabelGroupItem(LabelGroup x)
        {
            return Item("label-groups", x.Id, new JObject { ["name"] = x.Name },
                new JObject { ["labels"] = new JObject { ["data"] = new JArray(x.Labels.Select(y => Reference("document-labels", y))) } });
        }

        static JObject LabelItem(Label x)
        {
            return Item("document-labels", x.Id, new JObject { ["name"] = x.Name },
                new JObject { ["label-group"] = new JObject { ["data"] = Reference("label-groups", x.Group) } });
        }

        static JObject Reference(string type, object id)
        {
            return new JObject { ["id"] = id.ToString(), ["type"] = type };
        }

        static JObject Item(string type, object id, JObject attributes, JObject relationships = null)
        {
            var item = Reference(type, id);
            item["attributes"] = attributes;
            if (relationships != null)
                item["relationships"] = relationships;
            return item;
        }

        static JObject One(JObject item)
        {
            return new JObject { ["data"] = item };
        }

        static JObject List(IEnumerable<JObject> items)
        {
            return new JObject { ["data"] = new JArray(items) };
        }
    }
}
