/*
 * Defines two compile-time string constants shared across the setup program.
 */
namespace PulsemanSetup
{
    /// <summary>Build-time constants.</summary>
    internal static class Build
    {
        /// <summary>
        /// Forty lowercase hex digits, the length of a SHA-1 digest.
        /// </summary>
        public const string RomSha1 = "5fd76a5f80e4684b5f9d445ddb893679985684e6";
        public const string Version = "1.4.1";
    }
}
