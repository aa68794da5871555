/*
 * Label whose id and name are fixed by the constructor; private setters block later changes.
 */
namespace TorvaRia.Domain
{
    public class Label
    {
        public int Id { get; private set; }
        public string Name { get; private set; }

        public Label(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
