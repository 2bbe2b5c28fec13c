using UnityEngine;

namespace SYROVIO.Common
{
    /// <summary>
    /// Загружает настройки проекта из корня Resources по имени типа.
    /// </summary>
    public static class RuntimeSettingsLoader
    {
        public static T Get<T>() where T : ScriptableObject
        {
            return Resources.Load<T>(typeof(T).Name);
        }
    }
}
