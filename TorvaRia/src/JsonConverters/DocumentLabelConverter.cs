using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using FSharp.Data.Runtime;
using FSharp.Data.Runtime.BaseTypes;
using TorvaRia.Domain;

namespace JsonConverters
{
    internal static class DocumentLabelConverter
    {
        /// <summary>
        /// Produces {"id": "&lt;x&gt;", "type": "document-labels"} with the id written as text, so
        /// 7 becomes "7"; the parsers that build requests format every numeric resource id this
        /// way.
        /// </summary>
        internal static IJsonDocument ToDocumentLabel(int x)
        {
            string text = x.ToString();
            return JsonRuntime.CreateRecord(
                new Tuple<string, object>[2]
                {
                    Tuple.Create<string, object>("id", text),
                    Tuple.Create<string, object>("type", "document-labels")
                },
                "");
        }

        /// <summary>
        /// Maps one document resource to a Document from its id and attributes.filename.
        /// </summary>
        [Serializable]
        internal sealed class DocumentReader : FSharpFunc<IJsonDocument, Document>
        {
            [DebuggerNonUserCode]
            internal DocumentReader()
            {
            }

            public override Document Invoke(IJsonDocument x)
            {
                JsonValueOptionAndPath property = JsonRuntime.TryGetPropertyUnpackedWithPath(x, "id");
                // GetNonOptionalValue fails, naming property.Path, when id is absent or cannot be
                // converted; ConvertInteger also accepts ids sent as strings, so "11" gives 11.
                int id = JsonRuntime.GetNonOptionalValue<int>(
                    property.Path,
                    JsonRuntime.ConvertInteger("", property.JsonOpt),
                    property.JsonOpt);
                // The property variable is reused for the second lookup; attributes.filename must
                // be present and convertible to text.
                property = JsonRuntime.TryGetPropertyUnpackedWithPath(JsonRuntime.GetPropertyPacked(x, "attributes"), "filename");
                return new Document(
                    id,
                    JsonRuntime.GetNonOptionalValue<string>(
                        property.Path,
                        JsonRuntime.ConvertString("", property.JsonOpt),
                        property.JsonOpt));
            }
        }

        /// <summary>
        /// Maps one building resource to a Building from its id and attributes.name, in the same
        /// way as DocumentReader.
        /// </summary>
        [Serializable]
        internal sealed class BuildingReader : FSharpFunc<IJsonDocument, Building>
        {
            [DebuggerNonUserCode]
            internal BuildingReader()
            {
            }

            public override Building Invoke(IJsonDocument x)
            {
                JsonValueOptionAndPath property = JsonRuntime.TryGetPropertyUnpackedWithPath(x, "id");
                int id = JsonRuntime.GetNonOptionalValue<int>(
                    property.Path,
                    JsonRuntime.ConvertInteger("", property.JsonOpt),
                    property.JsonOpt);
                property = JsonRuntime.TryGetPropertyUnpackedWithPath(JsonRuntime.GetPropertyPacked(x, "attributes"), "name");
                return new Building(
                    id,
                    JsonRuntime.GetNonOptionalValue<string>(
                        property.Path,
                        JsonRuntime.ConvertString("", property.JsonOpt),
                        property.JsonOpt));
            }
        }

        /// <summary>
        /// Maps one folder resource to a Folder from its id, attributes.name and the optional
        /// parent relationship.
        /// </summary>
        [Serializable]
        internal sealed class FolderReader : FSharpFunc<IJsonDocument, Folder>
        {
            [DebuggerNonUserCode]
            internal FolderReader()
            {
            }

            public override Folder Invoke(IJsonDocument x)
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
                int parentId;
                // "relationships" and "relationships.parent" must both exist, or GetPropertyPacked
                // fails; only "parent.data" may be missing, and the F# None that
                // TryGetPropertyPacked then returns is null in C#.
                if (JsonRuntime.TryGetPropertyPacked(JsonRuntime.GetPropertyPacked(JsonRuntime.GetPropertyPacked(x, "relationships"), "parent"), "data") != null)
                {
                    // The same path is looked up a second time to reach .Value; the null check
                    // above ensures Value is present.
                    property = JsonRuntime.TryGetPropertyUnpackedWithPath(
                        JsonRuntime.TryGetPropertyPacked(JsonRuntime.GetPropertyPacked(JsonRuntime.GetPropertyPacked(x, "relationships"), "parent"), "data").Value,
                        "id");
                    parentId = JsonRuntime.GetNonOptionalValue<int>(
                        property.Path,
                        JsonRuntime.ConvertInteger("", property.JsonOpt),
                        property.JsonOpt);
                }
                else
                {
                    // -1 stands for "no parent": a folder whose parent.data is missing comes out
                    // as Folder(id, name, -1).
                    parentId = -1;
                }

                return new Folder(id, name, parentId);
            }
        }

        /// <summary>
        /// Maps one project resource to a Project from its id, attributes.name and
        /// attributes.project-uri, and both attributes are required.
        /// </summary>
        [Serializable]
        internal sealed class ProjectReader : FSharpFunc<IJsonDocument, Project>
        {
            [DebuggerNonUserCode]
            internal ProjectReader()
            {
            }

            public override Project Invoke(IJsonDocument x)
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
                property = JsonRuntime.TryGetPropertyUnpackedWithPath(JsonRuntime.GetPropertyPacked(x, "attributes"), "project-uri");
                return new Project(
                    id, name,
                    JsonRuntime.GetNonOptionalValue<string>(
                        property.Path,
                        JsonRuntime.ConvertString("", property.JsonOpt),
                        property.JsonOpt));
            }
        }

        /// <summary>
        /// Reads only the id of a resource and returns it as an int.
        /// </summary>
        [Serializable]
        internal sealed class IdReader : FSharpFunc<IJsonDocument, int>
        {
            [DebuggerNonUserCode]
            internal IdReader()
            {
            }

            public override int Invoke(IJsonDocument y)
            {
                JsonValueOptionAndPath property = JsonRuntime.TryGetPropertyUnpackedWithPath(y, "id");
                // The id is read as text and then parsed by Convert.ToInt32, so "42" gives 42 and
                // text that is not a number such as "abc" throws a FormatException.
                return Convert.ToInt32(
                    JsonRuntime.GetNonOptionalValue<string>(
                        property.Path,
                        JsonRuntime.ConvertString("", property.JsonOpt),
                        property.JsonOpt));
            }
        }
    }
}
