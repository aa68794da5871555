using System;
using Microsoft.FSharp.Collections;
using System.IO;
using FSharp.Data.Runtime;
using FSharp.Data.Runtime.BaseTypes;
using TorvaRia.Domain;
using JsonConverters;

namespace TorvaRia.Parsing
{
    public class DocumentParser
    {
        /// <summary>
        /// The attributes send filesize and filename, "scale" and "description" as null and
        /// "is-deleted" as false; relationships name the upload ticket, the parent folder and the
        /// labels.
        /// </summary>
        public static string Request(string filename, int filelength, Guid uploadTicketId, int folderId, FSharpList<int> labelIds)
        {
            IJsonDocument root = JsonRuntime.CreateRecord(
                new Tuple<string, object>[5]
                {
                    Tuple.Create<string, object>("filesize", filelength),
                    Tuple.Create<string, object>("filename", filename),
                    Tuple.Create<string, object>("scale", null),
                    Tuple.Create<string, object>("description", null),
                    Tuple.Create<string, object>("is-deleted", false)
                },
                "");

            // The ticket id is passed as a Guid object, whereas the folder and label ids are
            // turned into strings first.
            IJsonDocument uploadTicketData = JsonRuntime.CreateRecord(
                new Tuple<string, object>[2]
                {
                    Tuple.Create<string, object>("type", "upload-tickets"),
                    Tuple.Create<string, object>("id", uploadTicketId)
                },
                "");

            IJsonDocument uploadTicket = JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("data", uploadTicketData)
                },
                "");

            // The folder id goes out as text, so 5 becomes "5".
            string folderIdText = folderId.ToString();
            IJsonDocument folderData = JsonRuntime.CreateRecord(
                new Tuple<string, object>[2]
                {
                    Tuple.Create<string, object>("type", "folders"),
                    Tuple.Create<string, object>("id", folderIdText)
                },
                "");

            IJsonDocument parent = JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("data", folderData)
                },
                "");

            // The F# list becomes an array so that each label id gets a resource identifier at the
            // same index: [2; 7] gives two entries with ids "2" and "7", and an empty list gives
            // an empty data array.
            int[] labelIdArray = SeqModule.ToArray(labelIds);
            IJsonDocument[] labelData = new IJsonDocument[labelIdArray.Length];
            for (int index = 0; index < labelIdArray.Length; index++)
            {
                labelData[index] = DocumentLabelConverter.ToDocumentLabel(labelIdArray[index]);
            }

            IJsonDocument labels = JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("data", labelData)
                },
                "");

            IJsonDocument relationships = JsonRuntime.CreateRecord(
                new Tuple<string, object>[3]
                {
                    Tuple.Create<string, object>("upload-ticket", uploadTicket),
                    Tuple.Create<string, object>("parent", parent),
                    Tuple.Create<string, object>("labels", labels)
                },
                "");

            IJsonDocument data = JsonRuntime.CreateRecord(
                new Tuple<string, object>[3]
                {
                    Tuple.Create<string, object>("attributes", root),
                    Tuple.Create<string, object>("relationships", relationships),
                    Tuple.Create<string, object>("type", "documents")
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
        /// Reads every document of the top-level data array.
        /// </summary>
        public static Document[] ParseAll(string json)
        {
            // "data" must exist and be an array; ConvertArray applies DocumentReader to each
            // element, so a single bad element makes the whole call fail.
            IJsonDocument root = JsonDocument.Create(new StringReader(json));
            return JsonRuntime.ConvertArray(
                JsonRuntime.GetPropertyPacked(root, "data"),
                new DocumentLabelConverter.DocumentReader().Invoke);
        }

        /// <summary>
        /// Reads the id of the created document from data.id; ids come as strings, so "11" gives 11.
        /// </summary>
        public static int Response(string json)
        {
            IJsonDocument root = JsonDocument.Create(new StringReader(json));
            // Both "data" and "data.id" are required; a missing id makes GetNonOptionalValue fail
            // with its path.
            JsonValueOptionAndPath property = JsonRuntime.TryGetPropertyUnpackedWithPath(JsonRuntime.GetPropertyPacked(root, "data"), "id");
            return JsonRuntime.GetNonOptionalValue<int>(
                property.Path,
                JsonRuntime.ConvertInteger("", property.JsonOpt),
                property.JsonOpt);
        }
    }
}
