/*
 * Writes the body that asks for an IFC file for one building and document, and reads back the
 * layer that the service reports for it. Request sends only an identifier with no attributes or
 * relationships. Response needs data.attributes.layer to be present.
 */
using System;
using System.IO;
using FSharp.Data.Runtime;
using FSharp.Data.Runtime.BaseTypes;

namespace TorvaRia.Parsing
{
    public class IfcFileParser
    {
        public static string Request(int buildingId, int documentId)
        {
            // The id joins the two numbers with a hyphen, so building 4 and document 9 give "4-9".
            IJsonDocument root = JsonRuntime.CreateRecord(
                new Tuple<string, object>[2]
                {
                    Tuple.Create<string, object>("id", $"{buildingId}-{documentId}"),
                    Tuple.Create<string, object>("type", "ifc-files")
                },
                "");
            return JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("data", root)
                },
                "").JsonValue.ToString();
        }

        /// <summary>
        /// Reads the layer that the service gives the new IFC file, from data.attributes.layer.
        /// </summary>
        public static string Response(string json)
        {
            IJsonDocument root = JsonDocument.Create(new StringReader(json));
            // "data" and "data.attributes" must both exist, or GetPropertyPacked fails before the
            // layer is looked up.
            JsonValueOptionAndPath property = JsonRuntime.TryGetPropertyUnpackedWithPath(
                JsonRuntime.GetPropertyPacked(JsonRuntime.GetPropertyPacked(root, "data"), "attributes"), "layer");
            return JsonRuntime.GetNonOptionalValue<string>(
                property.Path,
                JsonRuntime.ConvertString("", property.JsonOpt),
                property.JsonOpt);
        }
    }
}
