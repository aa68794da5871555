/*
 * Feeds JSON:API-shaped text to FolderParser and LabelGroupParser and checks what they take from
 * data, attributes and relationships.
 */
using System.Linq;
using TorvaRia.Parsing;
using Xunit;

namespace TorvaRia.Tests
{
    public class ParserTests
    {
        [Fact]
        public void FolderWithNullParentDataGetsMinusOneElseItsParentsId()
        {
            var folders = FolderParser.ParseAll(@"{""data"":[
                {""id"":""1"",""type"":""folders"",""attributes"":{""name"":""Root""},""relationships"":{""parent"":{""data"":null}}},
                {""id"":""2"",""type"":""folders"",""attributes"":{""name"":""Docs""},""relationships"":{""parent"":{""data"":{""id"":""1"",""type"":""folders""}}}}]}");

            // Root's relationships.parent.data is null, which gives -1; Docs points at folder "1",
            // read as the integer 1.
            Assert.Equal(new[] { -1, 1 }, folders.Select(x => x.ParentId));
            Assert.Equal(new[] { "Root", "Docs" }, folders.Select(x => x.Name));
        }

        [Fact]
        public void LabelGroupReadsItsLabelIds()
        {
            var groups = LabelGroupParser.ParseAll(@"{""data"":[
                {""id"":""4"",""type"":""label-groups"",""attributes"":{""name"":""Floors""},
                 ""relationships"":{""labels"":{""data"":[{""id"":""5"",""type"":""document-labels""},{""id"":""9"",""type"":""document-labels""}]}}}]}");

            var group = Assert.Single(groups);
            Assert.Equal(4, group.Id);
            Assert.Equal("Floors", group.Name);
            // The ids arrive as the strings "5" and "9" in relationships.labels.data and come back
            // as ints, in the order listed.
            Assert.Equal(new[] { 5, 9 }, group.LabelIds);
        }
    }
}
