/*
 * Supplies the app settings, read once from a configuration file beside this assembly and then
 * cached, and a RestClient wrapper that every API client here builds on.
 */
using RestSharp;
using System.Net;
using System.Configuration;
using System.Reflection;

namespace TorvaRia.Services
{
    public static class Config
    {
        private static System.Configuration.Configuration _instance = null;

        public static System.Configuration.KeyValueConfigurationCollection Settings 
        {
            get
            {
                if(_instance == null)
                {
                    // Get the config relative to this dll
                    var config = typeof(Config).Assembly.Location + ".config";
                    var configFileMap = new ExeConfigurationFileMap { ExeConfigFilename = config };

                    _instance = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
                }

                return _instance.AppSettings.Settings;
            }
        }
    }
    
    public class Client
    {
        public RestClient RestClient { get; private set; }

        public Client(string baseURL)
        {
            // This sets the TLS version for the whole process, so it also governs the
            // HttpWebRequest used for S3 uploads once any Client exists.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            RestClient = new RestClient(baseURL);
            RestClient.AddDefaultHeader("content-type", "application/json");
        }
    }
}
