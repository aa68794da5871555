/*
 * Writes the body that creates a document label inside a label group and reads the service's reply
 * back into a Label. The two static methods share no state. Request nests records from the inside
 * out and serialises the outermost one. Response expects a single resource under "data" whose "id"
 * may arrive as a string.
 */
using System;
using System.IO;
using TorvaRia.Domain;
using FSharp.Data.Runtime;
using FSharp.Data.Runtime.BaseTypes;

namespace TorvaRia.Parsing
{
    public class DocumentLabelParser
    {
        /// <summary>
        /// For name N and label group 3 the result is a "document-labels" resource with attributes
        /// {"name":N} and a label-group relationship whose data is
        /// {"id":"3","type":"label-groups"}.
        /// </summary>
        public static string Request(string name, int labelGroupId)
        {
            IJsonDocument root = JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("name", name)
                },
                "");
            // The group id is sent as text, so 3 becomes "3".
            string labelGroupIdText = labelGroupId.ToString();
            IJsonDocument labelGroupData = JsonRuntime.CreateRecord(
                new Tuple<string, object>[2]
                {
                    Tuple.Create<string, object>("id", labelGroupIdText),
                    Tuple.Create<string, object>("type", "label-groups")
                },
                "");
            IJsonDocument labelGroup = JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("data", labelGroupData)
                },
                "");
            IJsonDocument relationships = JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("label-group", labelGroup)
                },
                "");
            IJsonDocument data = JsonRuntime.CreateRecord(
                new Tuple<string, object>[3]
                {
                    Tuple.Create<string, object>("type", "document-labels"),
                    Tuple.Create<string, object>("attributes", root),
                    Tuple.Create<string, object>("relationships", relationships)
                },
                "");
            return JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("data", data)
                },
                "").JsonValue.ToString();
        }

        /// <summary>
        /// Reads a label from data: its id and attributes.name.
        /// </summary>
        public static Label Response(string json)
        {
            // "data" must be present, or GetPropertyPacked fails before any field is read.
            IJsonDocument data = JsonRuntime.GetPropertyPacked(JsonDocument.Create(new StringReader(json)), "data");
            JsonValueOptionAndPath property = JsonRuntime.TryGetPropertyUnpackedWithPath(data, "id");
            // ConvertInteger turns a string id such as "11" into 11, and GetNonOptionalValue
            // fails, naming the path, when the id is missing.
            int id = JsonRuntime.GetNonOptionalValue<int>(
                property.Path,
                JsonRuntime.ConvertInteger("", property.JsonOpt),
                property.JsonOpt);
            // attributes.name is required; without "attributes" or "name" the call fails instead
            // of returning a Label with no name.
            property = JsonRuntime.TryGetPropertyUnpackedWithPath(JsonRuntime.GetPropertyPacked(data, "attributes"), "name");
            return new Label(
                id,
                JsonRuntime.GetNonOptionalValue<string>(
                    property.Path,
                    JsonRuntime.ConvertString("", property.JsonOpt),
                    property.JsonOpt));
        }
    }
}
