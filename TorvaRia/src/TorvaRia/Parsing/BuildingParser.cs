/*
 * Turns a JSON response body into Building objects. FSharp.Data's runtime parses the text and
 * takes the top-level data array, and DocumentLabelConverter's BuildingReader converts each
 * element of it.
 */
using System;
using System.IO;
using FSharp.Data.Runtime;
using FSharp.Data.Runtime.BaseTypes;
using TorvaRia.Domain;
using JsonConverters;

namespace TorvaRia.Parsing
{
    public class BuildingParser
    {
        /// <summary>
        /// Reads every building of the top-level data array.
        /// </summary>
        public static Building[] ParseAll(string json)
        {
            IJsonDocument root = JsonDocument.Create(new StringReader(json));
            return JsonRuntime.ConvertArray(
                JsonRuntime.GetPropertyPacked(root, "data"),
                new DocumentLabelConverter.BuildingReader().Invoke);
        }
    }
}
