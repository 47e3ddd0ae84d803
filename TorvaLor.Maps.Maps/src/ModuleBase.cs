namespace TorvaLor.Maps.Common
{
    /// <summary>
    /// Base control of the Maps module's controls.
    /// </summary>
    public class ModuleBase : DotNetNuke.Entities.Modules.PortalModuleBase
    {
    }
}
