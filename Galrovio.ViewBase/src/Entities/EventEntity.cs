namespace Braletor.Galrovio.UI.Entities
{
    /// <summary>
    /// The event name and the path of the element it happened on.
    /// </summary>
    public class EventEntity
    {
        public string Event { get; set; }

        public string Path { get; set; }
    }
}
