/*
 * Keeps the login token, user name, chosen project and named view-plan sets between sessions as
 * JSON in one fixed file in the user's temp folder. The static methods all share that path, and
 * ProjectMWClient clears the file whenever one of its requests fails.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using System.IO;

namespace TorvaRia.Services
{
    public class ViewPlanSet
    {
        public string Name { get; set; }
        public IList<int> ViewPlanIds { get; set; }
    }

    public class LocalCacheInfo
    {
        public string Token { get; set; }
        public string Username { get; set; }
        public Domain.Project Project { get; set; }
        public IList<ViewPlanSet> ViewPlanSets { get; set; }
    }

    public class LocalCache
    {
        private static string _path = Path.Combine(Path.GetTempPath(), "galrira.json");

        public static LocalCacheInfo Load()
        {
            if (!File.Exists(_path))
                return new LocalCacheInfo();

            try
            {
                return SimpleJson.DeserializeObject<LocalCacheInfo>(File.ReadAllText(_path));

            }
            catch (Exception)
            {
                Clear();
                // A file that cannot be read or parsed is deleted. Unlike the missing-file case
                // above, ViewPlanSets then comes back as an empty list rather than null.
                return new LocalCacheInfo() { ViewPlanSets = new List<ViewPlanSet>() };
            }
        }

        public static void Clear()
        {
            if (File.Exists(_path))
                File.Delete(_path);
        }

        public static LocalCacheInfo Save(LocalCacheInfo info)
        {
            try
            {
                if (info.ViewPlanSets == null)
                    info.ViewPlanSets = new List<ViewPlanSet>();

                File.WriteAllText(_path, SimpleJson.SerializeObject(info));
                return info;
            }
            catch (Exception)
            {
                // On a failed write the caller gets a blank object, not the info it passed in.
                return new LocalCacheInfo() { ViewPlanSets = new List<ViewPlanSet>() };
            }
        }
    }
}
