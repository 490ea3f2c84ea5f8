using System.Collections.Generic;

namespace Ext_Upgrade
{
    /// <summary>
    /// One package of an app: a server package (Published, Installed), a record of an uninstalled
    /// app (Unpublished) or a package file of a development folder (Available).
    /// </summary>
    public class App
    {
        public string AppID { get; set; } = "";
        public string PackageID { get; set; } = "";
        public string Name { get; set; } = "";
        public string Publisher { get; set; } = "";
        public string Version { get; set; } = "";
        public string LastVersion { get; set; } = "";
        public string Filename { get; set; } = "";
        public Status Status { get; set; }

        /// <summary>
        /// The apps this package depends on.
        /// </summary>
        public List<App> DependFrom { get; set; } = new List<App>();

        /// <summary>
        /// The packages that depend on this app.
        /// </summary>
        public List<App> RequestedBy { get; set; } = new List<App>();
    }
}
