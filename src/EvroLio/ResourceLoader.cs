namespace EvroLio
{
    /// <summary>
    /// Loads an asset by its path under Resources.
    /// </summary>
    public class ResourceLoader
    {
        public static UnityEngine.Object Load(string path)
        {
            return UnityEngine.Resources.Load(path);
        }
    }
}
