namespace PRIRALIA.SwCAMAddin
{
    /// <summary>
    /// Display/Hide SPT Name toggles between these two values. They are the annotation
    /// visibility states the tool notes take (shown and hidden), like DisplayName in the data model.
    /// </summary>
    public enum swDisplayName
    {
        swDisplayNameName = 1,
        swDisplayNameNone = 3
    }
}
