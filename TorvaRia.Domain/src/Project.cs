/*
 * Project with id, name and URI string, all settable; the parameterless constructor leaves Id zero
 * and both strings null.
 */
namespace TorvaRia.Domain
{
    public class Project
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ProjectUri { get; set; }

        public Project(int id, string name, string projectUri)
        {
            Id = id;
            Name = name;
            ProjectUri = projectUri;
        }
        public Project()
        {

        }
    }
}
