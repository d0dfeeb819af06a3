/*
 * Plain district shape: an integer id and a name, no logic.
 */
namespace GALREVAN.Dictionary.Models
{
    public class DistrictResponseModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
