namespace GalvoDor
{
    /// <summary>
    /// One shortcut: the keys to press and what they do.
    /// </summary>
    public class HotkeyDefinition
    {
        public string Keys { get; set; }
        public string Description { get; set; }
    }
}
