/*
 * Holds a single settable layer string, with no identifier and no constructor logic.
 */
namespace TorvaRia.Domain
{
    public class IfcFile
    {
        public string Layer { get; set; }
    }
}
