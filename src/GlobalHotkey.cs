namespace GalvoDor
{
    /// <summary>
    /// The keys that can be held to show the shortcuts; Settings.GlobalHotkey keeps the name.
    /// </summary>
    public enum GlobalHotkey
    {
        CTRL
    }
}
