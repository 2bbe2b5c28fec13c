using UnityEngine;

namespace SYROVIO.Container
{
    /// <summary>
    /// Настройки SYROVIO.Container.
    /// </summary>
    public class ContainerSettings : ScriptableObject
    {
        /// <summary>
        /// Путь к папке с ресурсами.
        /// </summary>
        [SerializeField]
        string resourcesPath;

        /// <summary>
        /// Путь к папке с ассетами.
        /// </summary>
        [SerializeField]
        string assetsPath;

        /// <summary>
        /// Путь к папке с ресурсами.
        /// </summary>
        public string ResourcesPath
        {
            // Folder the registry passes to Resources.LoadAll before the first scene.
            get { return resourcesPath; }
        }

        /// <summary>
        /// Путь к папке с ассетами.
        /// </summary>
        public string AssetsPath
        {
            get { return assetsPath; }
        }

        /// <summary>
        /// Метод для установки путей.
        /// </summary>
        public void SetPaths(string assets, string resources)
        {
            // Takes assets first and resources second, the reverse of the field order; swapping
            // the arguments loads the wrong folder.
            resourcesPath = resources;
            assetsPath = assets;
        }
    }
}
