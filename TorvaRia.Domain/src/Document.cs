/*
 * Pairs a numeric id with a file name; both properties stay settable after construction.
 */
namespace TorvaRia.Domain
{
    public class Document
    {
        public int Id { get; set; }
        public string Filename { get; set; }

        public Document(int id, string filename)
        {
            Id = id;
            Filename = filename;
        }
    }
}
