/*
 * Plain country shape with a string code and a name, no logic.
 */
namespace GALREVAN.Dictionary.Models
{
    public class CountryResponseModel
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
