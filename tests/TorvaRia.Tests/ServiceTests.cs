/*
 * Drives LoginClient, MGWClient, ProjectMWClient and UploadDocumentWorker against the local
 * WebService. The tests check sign-in, the project list, folder paths, uploads that make a
 * document and then a revision, label options, and what a rejected token does. Each test gets its
 * own service and a temp folder for its upload files; Dispose removes both.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TorvaRia.Services;
using Xunit;

namespace TorvaRia.Tests
{
    public class ServiceTests : IDisposable
    {
        readonly WebService _service = new WebService();
        /// <summary>
        /// A Guid in format N gives 32 hex digits, so each instance gets its own folder; Delete
        /// with true also removes the files in it.
        /// </summary>
        readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            _service.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// By default there is no floor or type, and both label options are DoNothing. The worker
        /// passes the new id to the first callback; if it calls the second, done is cancelled and
        /// the await throws TaskCanceledException.
        /// </summary>
        async Task<int> Upload(string file, int folderId, string floor = null, string type = null, LabelOption option = LabelOption.DoNothing)
        {
            var client = await _service.Client();
            var folder = (await client.GetAllFolders()).Single(x => x.Id == folderId);
            var done = new TaskCompletionSource<int>();
            new UploadDocumentWorker(file, client, folder, t => { }, p => { }, floor, type, option, option).Run(id => done.SetResult(id), () => done.SetCanceled());
            return await WebService.Finished(done);
        }

        /// <summary>
        /// Because this method is named File, it hides System.IO.File in this class, so the tests
        /// spell that one out in full.
        /// </summary>
        string File(string name, string text)
        {
            var path = Path.Combine(_dir, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public async Task SignInGivesATokenAndNullForAWrongPassword()
        {
            var client = new LoginClient();

            // A correct password gives a non-empty token; a wrong one gives null, not an
            // exception.
            Assert.False(string.IsNullOrEmpty(await client.Login(WebService.User, WebService.Password)));
            Assert.Null(await client.Login(WebService.User, "wrong"));
        }

        [Fact]
        public async Task ProjectsListsTheActiveOnes()
        {
            var token = await new LoginClient().Login(WebService.User, WebService.Password);

            var projects = await new MGWClient(token).GetProjects();

            // Only these two projects are expected, in this order.
            Assert.Equal(new[] { "Harbour Offices", "Quay Housing" }, projects.Select(x => x.Name));
            Assert.Equal(new[] { 7, 9 }, projects.Select(x => x.Id));
        }

        [Fact]
        public async Task FoldersAreLinkedToTheirParents()
        {
            var folders = await (await _service.Client()).GetAllFolders();

            // Description is the folder's path from the root: Root alone is "/", and each nested
            // folder adds its name and a slash.
            Assert.Equal("/", folders.Single(x => x.Name == "Root").Description);
            Assert.Equal("/Models/", folders.Single(x => x.Name == "Models").Description);
            Assert.Equal("/Plans/Archive/", folders.Single(x => x.Name == "Archive").Description);
        }

        [Fact]
        public async Task UploadMakesADocumentThenARevisionOfIt()
        {
            var file = File("Tower.ifc", "first");

            // Same name and folder twice: the first upload returns the document's id, the second a
            // revision's id.
            var documentId = await Upload(file, 2);
            System.IO.File.WriteAllText(file, "second, longer");
            var revisionId = await Upload(file, 2);

            var project = _service.Server.Projects[7];
            var document = project.Documents.Single();
            Assert.Equal(documentId, document.Id);
            Assert.Equal("Tower.ifc", document.Filename);
            Assert.Equal(2, document.Folder);
            // The document keeps the first upload's bytes; the rewritten text goes only to the
            // revision.
            Assert.Equal("first", System.Text.Encoding.UTF8.GetString(document.Ticket.Bytes));
            var revision = project.Revisions.Single();
            Assert.Equal(revisionId, revision.Id);
            Assert.Same(document, revision.Document);
            Assert.Equal("second, longer", System.Text.Encoding.UTF8.GetString(revision.Ticket.Bytes));
        }

        [Fact]
        public async Task AllDocumentsIsEmptyUntilTheFirstUpload()
        {
            Assert.Empty(await (await _service.Client()).GetAllDocuments());

            await Upload(File("First.ifc", "model"), 4);

            Assert.Equal(new[] { "First.ifc" }, (await (await _service.Client()).GetAllDocuments()).Select(x => x.Filename));
        }

        [Fact]
        public async Task LabelOptionsDecideWhichLabelsADocumentGets()
        {
            var project = _service.Server.Projects[7];

            // ImportAndCreate makes the missing labels and creates the label groups Floors and
            // Types.
            await Upload(File("A.pdf", "a"), 3, "Level 1", "ViewPlan", LabelOption.ImportAndCreate);
            var created = project.Documents.Single(x => x.Filename == "A.pdf").Labels.Select(id => project.Labels.Single(x => x.Id == id).Name);
            Assert.Equal(new[] { "Level 1", "ViewPlan" }, created);
            Assert.Equal(new[] { "Floors", "Types" }, project.LabelGroups.Select(x => x.Name));

            // JustImport attaches only labels that exist: Level 1 was made above and ViewSection
            // was not, so the count stays at 2.
            await Upload(File("B.pdf", "b"), 3, "Level 1", "ViewSection", LabelOption.JustImport);
            var imported = project.Documents.Single(x => x.Filename == "B.pdf").Labels.Select(id => project.Labels.Single(x => x.Id == id).Name);
            Assert.Equal(new[] { "Level 1" }, imported);
            Assert.Equal(2, project.Labels.Count);

            // DoNothing attaches no labels, not even the ones that exist.
            await Upload(File("C.pdf", "c"), 3, "Level 1", "ViewPlan", LabelOption.DoNothing);
            Assert.Empty(project.Documents.Single(x => x.Filename == "C.pdf").Labels);
        }

        [Fact]
        public async Task ARejectedCallThrowsAndClearsTheLocalCache()
        {
            // Seeds the cache with a token the server rejects, so the test can see the failing
            // call clear it.
            LocalCache.Save(new LocalCacheInfo { Token = "stale", Username = WebService.User });
            var client = new ProjectMWClient("stale", new Domain.Project(7, "Harbour Offices", "harbour-offices"));

            // Any exception type passes; the test only needs the call to fail.
            await Assert.ThrowsAnyAsync<Exception>(() => client.GetAllFolders());

            Assert.Null(LocalCache.Load().Token);
        }
    }
}
