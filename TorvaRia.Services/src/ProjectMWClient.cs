/*
 * Talks to one project's REST API for documents, folders, labels, buildings, upload tickets, IFC
 * files and converter jobs. Each public method builds its request body with a TorvaRia.Parsing
 * parser and sends it through the shared Post or Get helper. It then turns the response body into
 * domain objects with the matching parser. The bearer token and JSON:API headers are set once in
 * the constructor and go with every call. Any failure inside the helpers clears LocalCache before
 * the exception is rethrown.
 */
using TorvaRia.Domain;
using TorvaRia.Parsing;
using System;
using RestSharp;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;

namespace TorvaRia.Services
{
    public class ProjectMWClient
    {
        Client _client;
        public Project Project { get; private set; }

        public ProjectMWClient(string token, Project project)
        {
            var baseURL = Config.Settings["baseURI"].Value;
            Project = project;
            // The base URL is built from the project id, so an instance serves only the project it
            // was created with.
            _client = new Client(baseURL + $"/project-{project.Id}/api/v1/v2/");
            _client.RestClient.AddDefaultHeader("Authorization", "Bearer " + token);
            _client.RestClient.AddDefaultHeader("Accept", "application/vnd.api+json");
            _client.RestClient.AddDefaultHeader("Content-Type", "application/vnd.api+json");
        }

        /// <summary>
        /// Any exception from sending or from the parser deletes the local cache file, so the next
        /// LocalCache.Load starts blank, and then propagates to the caller. The response status is
        /// not checked here, so an error body meets the parser.
        /// </summary>
        async Task<T> Post<T>(string path, string payload, Func<string, T> parser)
        {
            try
            {
                var request = new RestSharp.RestRequest(path, RestSharp.Method.POST);

                request.AddJsonBody(payload);

                var response = await _client.RestClient.ExecuteTaskAsync(request);

                var obj = parser(response.Content);
                return obj;
            }
            catch(Exception ex)
            {
                LocalCache.Clear();
                throw ex;
            }
        }

        /// <summary>
        /// Works like Post, for GET requests. Each entry of queryParams becomes one query-string
        /// parameter, and null means none.
        /// </summary>
        async Task<T> Get<T>(string path, Func<string, T> parser, IDictionary<string, string> queryParams = null)
        {
            try
            {
                var request = new RestSharp.RestRequest(path, RestSharp.Method.GET);

                if (queryParams != null)
                {
                    foreach (var key in queryParams.Keys)
                    {
                        request.AddQueryParameter(key, queryParams[key]);
                    }
                }

                var response = await _client.RestClient.ExecuteTaskAsync(request);

                var obj = parser(response.Content);
                return obj;
            }
            catch(Exception ex)
            {
                LocalCache.Clear();
                throw ex;
            }
        }

        public async Task<UploadTicket> CreateUploadTicket(string path)
        {
            var filename = Path.GetFileNameWithoutExtension(path);
            var fileInfo = new FileInfo(path);
            // Convert.ToInt32 throws OverflowException for a file longer than int.MaxValue bytes,
            // so such a file fails before any request is sent.
            var size = Convert.ToInt32(fileInfo.Length);
            string payload = UploadTicketParser.Request(filename, size);
            var uploadTicket = await Post("upload-tickets", payload, x =>
            {
                return UploadTicketParser.Response(x);
            });

            return uploadTicket;
        }

        public async Task<IList<LabelGroup>> GetAllLabelGroups()
        {
            var labelGroups = await Get("label-groups", x =>
            {
                return LabelGroupParser.ParseAll(x).ToList();
            });

            return labelGroups;
        }

        public async Task<Label> GetLabel(int labelId)
        {
            var label = await Get($"document-labels/{labelId}", x =>
            {
                return DocumentLabelParser.Response(x);
            });

            return label;
        }

        public async Task<LabelGroup> CreateLabelGroup(string name)
        {
            string payload = LabelGroupParser.Request(name);
            var labelGroup = await Post("label-groups", payload, x =>
            {
                return LabelGroupParser.Response(x);
            });

            return labelGroup;
        }

        public async Task<Label> CreateLabel(string name, int labelGroupId)
        {
            string payload = DocumentLabelParser.Request(name, labelGroupId);
            var label = await Post("document-labels", payload, x =>
            {
                return DocumentLabelParser.Response(x);
            });

            return label;
        }

        public async Task<IList<Document>> GetAllDocumentsInFolder(Folder folder)
        {
            var path = "documents";
            Func<string, List<Document>> parser = x =>
            {
                var documents = DocumentParser.ParseAll(x);
                return documents.ToList();
            };
            var queryParams = new Dictionary<string, string>();
            queryParams.Add("filter[isDeleted]", "false");
            // A null folder maps to id 0, the same value CreateDocument sends for a null folder,
            // so listing and creating agree on where a folderless document lives.
            queryParams.Add("filter[folder]", folder == null? "0" : folder.Id.ToString());
            var documents = await Get(path, parser, queryParams);
            return documents;
        }

        public async Task<IList<Document>> GetAllDocuments()
        {
            var path = "documents";
            Func<string, List<Document>> parser = x =>
            {
                var documents = DocumentParser.ParseAll(x);
                return documents.ToList();
            };
            var queryParams = new Dictionary<string, string>();
            queryParams.Add("filter[isDeleted]", "false");
            var documents = await Get(path, parser, queryParams);
            return documents;
        }
        
        public async Task<IList<Folder>> GetAllFolders()
        {
            var path = "folders";
            Func<string, List<Folder>> parser = x =>
            {
                var folders = FolderParser.ParseAll(x);
                return folders.ToList();
            };
            var queryParams = new Dictionary<string, string>();
            queryParams.Add("filter[isDeleted]", "false");
            var folders = await Get(path, parser, queryParams);

            // Make a linked list of folders
            foreach (var folder in folders)
            {
                // Links each folder to the one whose Id equals its ParentId by scanning every
                // folder, so the cost grows with the square of the count. A ParentId of -1, or one
                // that matches no returned folder, leaves Parent as parsed. Example: folders {Id
                // 2, ParentId -1} and {Id 5, ParentId 2} give the second a Parent of the first.
                var parent = folders.FirstOrDefault(x => folder.ParentId != -1 && folder.ParentId == x.Id);
                if(parent != null)
                {
                    folder.Parent = parent;
                }
            }
            return folders;
        }
        
        public async Task<IList<Building>> GetAllBuildings()
        {
            var buildings = await Get("buildings", x =>
            {
                return Parsing.BuildingParser.ParseAll(x).ToList();
            });

            return buildings;
        }

        public async Task<string> CreateIfcFile(int buildingId, int documentId)
        {
            var path = "ifc-files";
            var payload = IfcFileParser.Request(buildingId, documentId);

            var layer = await Post(path, payload, x =>
            {
                return IfcFileParser.Response(x);
            });

            return layer;
        }

        public async Task<bool> ScheduleConverterJob(int buildingId, string layer)
        {
            var path = "converter-jobs";
            var payload = ConverterJobParser.Request(layer, buildingId);

            var scheduled = await Post(path, payload, x =>
            {
                // The response body is ignored, so the task yields true whenever the request does
                // not throw.
                return true;
            });

            return scheduled;
        }

        public async Task<int> CreateDocument(string filename, string path, Guid uploadTicketId, Folder folder, IList<int> labelIds = null)
        {
            // The size is read from the file on disk at this moment, and the same int conversion
            // limit applies.
            string payload = DocumentParser.Request(
                filename, 
                Convert.ToInt32(new FileInfo(path).Length), 
                uploadTicketId, 
                folder == null ? 0 : folder.Id, 
                ToFSharpList(labelIds));
            var docId = await Post("documents", payload, x =>
            {
                return DocumentParser.Response(x);
            });

            return docId;
        }

        public async Task<int> CreateRevision(string path, Guid uploadTicketId, Document existingDocument)
        {
            // Only size, ticket and the existing document's Id are sent, so a revision carries no
            // name, folder or labels.
            string payload = RevisionParser.Request(
                Convert.ToInt32(new FileInfo(path).Length),
                uploadTicketId,
                existingDocument.Id);
            var revisionId = await Post("document-revisions", payload, x =>
            {
                return RevisionParser.Response(x);
            });

            return revisionId;
        }

        FSharpList<int> ToFSharpList(IList<int> list)
        {
            // A null list becomes the empty F# list, so callers may omit label ids.
            if (list == null) return FSharpList<int>.Empty;

            return CreateFSharpList(list, 0);
        }

        FSharpList<int> CreateFSharpList(IList<int> list, int index)
        {
            // Builds the F# list by recursion, one stack frame per element, keeping the input
            // order: [3, 7] becomes Cons(3, Cons(7, Empty)).
            if (index >= list.Count) return FSharpList<int>.Empty;

            return FSharpList<int>.Cons(list[index], CreateFSharpList(list, index + 1)); 
        }
    }
}
