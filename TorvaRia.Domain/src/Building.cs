/*
 * Plain data holder pairing a numeric id with a name, both settable after construction.
 */
namespace TorvaRia.Domain
{
    public class Building
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public Building(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
