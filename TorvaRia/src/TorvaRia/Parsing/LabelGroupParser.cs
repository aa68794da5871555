using System;
using System.IO;
using Microsoft.FSharp.Collections;
using FSharp.Data.Runtime;
using FSharp.Data.Runtime.BaseTypes;
using TorvaRia.Domain;
using JsonConverters;

namespace TorvaRia.Parsing
{
    public class LabelGroupParser
    {
        /// <summary>
        /// Builds a label-groups request that creates an empty group with the given name.
        /// </summary>
        public static string Request(string name)
        {
            IJsonDocument attributes = JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("name", name)
                },
                "");
            IJsonDocument data = JsonRuntime.CreateRecord(
                new Tuple<string, object>[2]
                {
                    Tuple.Create<string, object>("type", "label-groups"),
                    Tuple.Create<string, object>("attributes", attributes)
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
        /// Reads the group that the service created, from data.
        /// </summary>
        public static LabelGroup Response(string json)
        {
            return Read(JsonRuntime.GetPropertyPacked(JsonDocument.Create(new StringReader(json)), "data"));
        }

        /// <summary>
        /// Reads every group of the top-level data array.
        /// </summary>
        public static LabelGroup[] ParseAll(string json)
        {
            IJsonDocument root = JsonDocument.Create(new StringReader(json));
            return JsonRuntime.ConvertArray(JsonRuntime.GetPropertyPacked(root, "data"), Read);
        }

        /// <summary>
        /// Reads id and name, and the label ids of relationships.labels.data, mapped lazily with
        /// the IdReader so each enumeration reads them again.
        /// </summary>
        static LabelGroup Read(IJsonDocument x)
        {
            JsonValueOptionAndPath property = JsonRuntime.TryGetPropertyUnpackedWithPath(x, "id");
            int id = JsonRuntime.GetNonOptionalValue<int>(
                property.Path,
                JsonRuntime.ConvertInteger("", property.JsonOpt),
                property.JsonOpt);
            property = JsonRuntime.TryGetPropertyUnpackedWithPath(JsonRuntime.GetPropertyPacked(x, "attributes"), "name");
            string name = JsonRuntime.GetNonOptionalValue<string>(
                property.Path,
                JsonRuntime.ConvertString("", property.JsonOpt),
                property.JsonOpt);
            IJsonDocument[] labels = JsonRuntime.ConvertArray(
                JsonRuntime.GetPropertyPacked(JsonRuntime.GetPropertyPacked(JsonRuntime.GetPropertyPacked(x, "relationships"), "labels"), "data"),
                y => y);
            return new LabelGroup(id, name, SeqModule.Map(new DocumentLabelConverter.IdReader(), labels));
        }
    }
}
