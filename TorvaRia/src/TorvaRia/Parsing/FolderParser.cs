/*
 * Turns a JSON response body into Folder objects: FSharp.Data's runtime parses it, and
 * DocumentLabelConverter's FolderReader converts each element of its top-level data array.
 */
using System;
using System.IO;
using FSharp.Data.Runtime;
using FSharp.Data.Runtime.BaseTypes;
using TorvaRia.Domain;
using JsonConverters;

namespace TorvaRia.Parsing
{
    public class FolderParser
    {
        /// <summary>
        /// Reads every folder of the top-level data array.
        /// </summary>
        public static Folder[] ParseAll(string json)
        {
            IJsonDocument root = JsonDocument.Create(new StringReader(json));
            return JsonRuntime.ConvertArray(
                JsonRuntime.GetPropertyPacked(root, "data"),
                new DocumentLabelConverter.FolderReader().Invoke);
        }
    }
}
