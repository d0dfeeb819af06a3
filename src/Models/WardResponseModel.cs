/*
 * Plain ward shape: an integer id and a name, no logic.
 */
namespace GALREVAN.Dictionary.Models
{
    public class WardResponseModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
