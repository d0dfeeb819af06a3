/*
 * Plain province shape: an integer id and a name, no logic.
 */
namespace GALREVAN.Dictionary.Models
{
    public class ProvinceResponseModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
