namespace Daltelor.MCore.Enumerations.HUD
{
    /// <summary>
    /// What the busy overlay puts behind its indicator.
    /// </summary>
    public enum MaskType
    {
        None,
        Clear,
        Black,
        Gradient
    }
}
