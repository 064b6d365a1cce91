namespace Evtebex.SIM1.Face.Core
{
    /// <summary>
    /// Result of FaceLicenseManager.LoadAndVerify; only Valid lets the licence count.
    /// </summary>
    public enum FaceLicenseStatus
    {
        NotFound,
        Invalid,
        Expired,
        InvalidSignature,
        Valid,
    }
}
