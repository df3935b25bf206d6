/*
 * Declares an enum of three model codes with explicit values one to three.
 */
namespace DllLicenseMan.LicenseInfo
{
    /// <summary>
    /// Zero, the default value, matches no member.
    /// </summary>
    public enum VNPE_MODEL
    {
        MODEL_SNS_SF000 = 1,
        MODEL_SNR_0000 = 2,
        MODEL_SNS_SB000 = 3,
    };
}
