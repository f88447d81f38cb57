namespace ObroLor.Net.Platform.Common.Util
{
    /// <summary>
    /// Supported cultures.
    /// </summary>
    public enum SupportedCultures
    {
        /// <summary>
        /// English
        /// </summary>
        English,
        /// <summary>
        /// Korean
        /// </summary>
        Korean
    }
}
