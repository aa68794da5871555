/*
 * Saves a sign-in, a project and plan-view sets through LocalCache and reads them back, and checks
 * that Load deletes a cache file holding broken JSON and returns an info with no token. These
 * tests and ServiceTests share the cache file, so the attribute below makes every test class in
 * the assembly run one at a time.
 */
using System.Collections.Generic;
using System.IO;
using TorvaRia.Domain;
using TorvaRia.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorvaRia.Tests
{
    public class LocalCacheTests
    {
        /// <summary>
        /// Where the cache file is expected; the second test writes there directly to hand Load an
        /// unreadable file.
        /// </summary>
        static readonly string CachePath = Path.Combine(Path.GetTempPath(), "galrira.json");

        [Fact]
        public void SavedSignInProjectAndPlanViewSetsLoadBack()
        {
            LocalCache.Save(new LocalCacheInfo
            {
                Token = "t0k",
                Username = "anna",
                Project = new Project(7, "Harbour", "uri-7"),
                ViewPlanSets = new List<ViewPlanSet> { new ViewPlanSet { Name = "Floors", ViewPlanIds = new List<int> { 101, 106 } } }
            });

            var info = LocalCache.Load();

            Assert.Equal("t0k", info.Token);
            Assert.Equal("anna", info.Username);
            Assert.Equal(7, info.Project.Id);
            Assert.Equal("Harbour", info.Project.Name);
            var set = Assert.Single(info.ViewPlanSets);
            Assert.Equal("Floors", set.Name);
            Assert.Equal(new[] { 101, 106 }, set.ViewPlanIds);
        }

        [Fact]
        public void UnreadableFileIsDeletedAndLoadsEmpty()
        {
            File.WriteAllText(CachePath, "{ not json");

            var info = LocalCache.Load();

            Assert.Null(info.Token);
            Assert.False(File.Exists(CachePath));
        }
    }
}
