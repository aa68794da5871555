/*
 * Builds the JSON body that asks for a converter job on one building's floorplan layer. The nested
 * records are built innermost first, because each CreateRecord call takes finished child
 * documents, and only the outermost record is turned into a string.
 */
using System;
using FSharp.Data.Runtime;
using FSharp.Data.Runtime.BaseTypes;

namespace TorvaRia.Parsing
{
    public class ConverterJobParser
    {
        /// <summary>
        /// For a layer L and building 12 the result is
        /// {"data":{"attributes":{"floorplan-layer":L},"relationships":{"building":{"data":{"id":"12","type":"buildings"}}},"type":"converter-jobs"}}.
        /// </summary>
        public static string Request(string layer, int buildingId)
        {
            IJsonDocument attributes = JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("floorplan-layer", layer)
                },
                "");
            // The building id goes out as text, so 12 becomes "12", matching the other resource
            // identifiers.
            string buildingIdText = buildingId.ToString();
            IJsonDocument buildingData = JsonRuntime.CreateRecord(
                new Tuple<string, object>[2]
                {
                    Tuple.Create<string, object>("id", buildingIdText),
                    Tuple.Create<string, object>("type", "buildings")
                },
                "");
            IJsonDocument building = JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("data", buildingData)
                },
                "");
            IJsonDocument relationships = JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("building", building)
                },
                "");
            IJsonDocument data = JsonRuntime.CreateRecord(
                new Tuple<string, object>[3]
                {
                    Tuple.Create<string, object>("attributes", attributes),
                    Tuple.Create<string, object>("relationships", relationships),
                    Tuple.Create<string, object>("type", "converter-jobs")
                },
                "");
            return JsonRuntime.CreateRecord(
                new Tuple<string, object>[1]
                {
                    Tuple.Create<string, object>("data", data)
                },
                "").JsonValue.ToString();
        }
    }
}
