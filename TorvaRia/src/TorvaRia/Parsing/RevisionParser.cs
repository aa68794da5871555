/*
 * Writes the body that adds a revision to an existing document from an uploaded file, and reads
 * back the id of the new revision. Request nests records from the inside out: attributes, the
 * upload-ticket and document relationships, then the "document-revisions" resource, and only the
 * outermost record is serialised. Response expects a single resource under "data". The two static
 * methods share no state, and the document id used in Request comes from a document that already
 * exists, such as one returned by DocumentParser.Response.
 */
using System;
using System.IO;
using FSharp.Data.Runtime;
using FSharp.Data.Runtime.BaseTypes;

namespace TorvaRia.Parsing
{
    public class RevisionParser
    {
        /// <summary>
        /// Unlike DocumentParser.Request no filename is sent; "description" and "name" go out as
        /// null and "is-deleted" as false, next to the file size.
        /// </summary>
        public static string Request(int filesize, Guid uploadTicketId, int documentId)
        {
            IJsonDocument root = JsonRuntime.CreateRecord(
                new Tuple<string, object>[4]
                {
                    Tuple.Create<string, object>("filesize", filesize),
                    Tuple.Create<string, object>("description", null),
                    Tuple.Create<string, object>("name", null),
                    Tuple.Create<string, object>("is-deleted", false)
                },
                "");
            // The ticket id is passed as a Guid object and not first turned into text.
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
            // The document id is written as text, so 11 becomes "11", matching how the service
            // returns ids.
            string documentIdText = documentId.ToString();
            IJsonDocument documentData = JsonRuntime.CreateRecord(
                new Tuple<string, object>[2]
                {
                    Tuple.Create<string, object>("type", "documents"),
                    Tuple.Create<string, object>("id", documentIdText)
                },
                "");
            IJsonDocument document = JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("data", documentData)
                },
                "");
            // Exactly two relationships: the upload ticket that holds the file and the document
            // that the revision belongs to.
            IJsonDocument relationships = JsonRuntime.CreateRecord(
                new Tuple<string, object>[2]
                {
                    Tuple.Create<string, object>("upload-ticket", uploadTicket),
                    Tuple.Create<string, object>("document", document)
                },
                "");
            IJsonDocument data = JsonRuntime.CreateRecord(
                new Tuple<string, object>[3]
                {
                    Tuple.Create<string, object>("attributes", root),
                    Tuple.Create<string, object>("relationships", relationships),
                    Tuple.Create<string, object>("type", "document-revisions")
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
        /// Reads the id of the created revision from data.id; ids come as strings, so "11" gives 11.
        /// </summary>
        public static int Response(string json)
        {
            // Nothing is checked beyond "data.id"; a reply without "data" makes GetPropertyPacked
            // fail.
            IJsonDocument root = JsonDocument.Create(new StringReader(json));
            JsonValueOptionAndPath property = JsonRuntime.TryGetPropertyUnpackedWithPath(JsonRuntime.GetPropertyPacked(root, "data"), "id");
            // ConvertInteger parses a string id, and GetNonOptionalValue fails with the property
            // path when the id is missing.
            return JsonRuntime.GetNonOptionalValue<int>(
                property.Path,
                JsonRuntime.ConvertInteger("", property.JsonOpt),
                property.JsonOpt);
        }
    }
}
