namespace Evtebex.SIM1.Face.Core
{
    /// <summary>
    /// What happens to a command that needs the module to itself while another is running. Shared
    /// by the settings asset and the manager's config, which are copied by declared position.
    /// </summary>
    public enum FaceExclusiveCommandPolicy
    {
        Queue,
        Reject,
    }
}
