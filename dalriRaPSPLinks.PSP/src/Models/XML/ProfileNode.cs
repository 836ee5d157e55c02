/*
 * A profile with string id and name, referencing a PSPId and SystemId.
 */
namespace dalriRaPSPLinks.Models.XML
{
    public class ProfileNode
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int PSPId { get; set; }
        public int SystemId { get; set; }
    }
}
