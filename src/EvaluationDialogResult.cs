namespace GalvoDor
{
    /// <summary>
    /// None is the default, so a dialog closed any other way than Continue or a registration is
    /// not Continue.
    /// </summary>
    public enum EvaluationDialogResult
    {
        None,
        Continue
    }
}
