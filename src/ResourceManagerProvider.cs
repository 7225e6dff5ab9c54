using System.Resources;

namespace MiniSensApplication
{
    /// <summary>
    /// The program's own string resources, kept in LilSens.resx.
    /// </summary>
    public static class ResourceManagerProvider
    {
        public static readonly ResourceManager ResourceManager = new ResourceManager(typeof(LilSens));
    }
}
