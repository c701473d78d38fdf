namespace prilaLor.Radar
{
    /// <summary>
    /// Buttons available from the picture box.
    /// </summary>
    public enum Buttons { Stop, Play, Exit };
}
