namespace Evtebex.SIM1.Face.Core
{
    /// <summary>
    /// How the manager talks to the module. Shared by the settings asset and the manager's config,
    /// which are copied into each other by declared position, so members are only ever appended.
    /// </summary>
    public enum FaceTransportMode
    {
        Serial,
        Mock,
    }
}
