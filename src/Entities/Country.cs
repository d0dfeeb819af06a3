/*
 * Plain country data: a string code and a name, no behaviour.
 */
namespace GALREVAN.Dictionary.Entities
{
    public class Country
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
