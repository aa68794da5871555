/*
 * Writes and reads the JSON bodies of the upload-tickets exchange. Request nests name and filesize
 * as attributes under data, and Response takes the created ticket's id and upload address back
 * out, both through FSharp.Data's JsonRuntime.
 */
using System;
using System.IO;
using FSharp.Data.Runtime;
using FSharp.Data.Runtime.BaseTypes;
using TorvaRia.Domain;

namespace TorvaRia.Parsing
{
    public class UploadTicketParser
    {
        /// <summary>
        /// Builds an upload-tickets request for a file of the given name and size in bytes.
        /// </summary>
        public static string Request(string name, int filesize)
        {
            // For a file "a.rvt" of 2048 bytes this gives data.type "upload-tickets" with
            // data.attributes name "a.rvt" and filesize 2048.
            IJsonDocument attributes = JsonRuntime.CreateRecord(
                new Tuple<string, object>[2]
                {
                    Tuple.Create<string, object>("name", name),
                    Tuple.Create<string, object>("filesize", filesize)
                },
                "");
            IJsonDocument data = JsonRuntime.CreateRecord(
                new Tuple<string, object>[2]
                {
                    Tuple.Create<string, object>("type", "upload-tickets"),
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
        /// Reads the ticket's Guid from data.id and the address to upload to from
        /// data.attributes.presigned-url.
        /// </summary>
        public static UploadTicket Response(string json)
        {
            IJsonDocument data = JsonRuntime.GetPropertyPacked(JsonDocument.Create(new StringReader(json)), "data");
            // The path found with the property goes to GetNonOptionalValue, so a missing or
            // unconvertible id is reported with where it was looked for.
            JsonValueOptionAndPath property = JsonRuntime.TryGetPropertyUnpackedWithPath(data, "id");
            Guid id = JsonRuntime.GetNonOptionalValue<Guid>(
                property.Path,
                JsonRuntime.ConvertGuid(property.JsonOpt),
                property.JsonOpt);
            // The property variable is reused for attributes.presigned-url, which is read as a
            // plain string and not checked as an address; the Backend stub hands one out as its
            // own base address plus /s3/ and the ticket id.
            property = JsonRuntime.TryGetPropertyUnpackedWithPath(JsonRuntime.GetPropertyPacked(data, "attributes"), "presigned-url");
            return new UploadTicket(
                id,
                JsonRuntime.GetNonOptionalValue<string>(
                    property.Path,
                    JsonRuntime.ConvertString("", property.JsonOpt),
                    property.JsonOpt));
        }
    }
}
