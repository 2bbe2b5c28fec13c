/*
 * Loads every ScriptableObject from the Resources folder named by ContainerSettings. Objects that
 * implement IContainerObject go into a static map keyed by their concrete runtime type, and Init
 * runs on those that also implement IContainerObjectInit. Loading runs once before the first scene
 * loads, and each public getter repeats it while the prepared flag is still false. Lookups match
 * the exact type. Only the first object of each type is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Загрузчик ресурсов для SYROVIO.Container. Загружает объекты содержищие в себе хранилища.
/// </summary>
public class SGContainer
{
    /// <summary>
    /// Хранилище объетов, представляющих хранилище.
    /// </summary>
    static Dictionary<Type, SYROVIO.Container.IContainerObject> objects = new Dictionary<Type, SYROVIO.Container.IContainerObject>();

    /// <summary>
    /// Set only after a full pass, so if LoadAll returns null it stays false and the next getter
    /// tries loading again.
    /// </summary>
    static bool isPrepared;

    /// <summary>
    /// Регистрация загрузки ресурсов перед загрузкой сцены.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnBeforeSceneLoadRuntimeMethod()
    {
        if (!isPrepared)
        {
            //Получаем все хранилища из ресурсов

            var items = Resources.LoadAll<ScriptableObject>(SYROVIO.Common.RuntimeSettingsLoader.Get<SYROVIO.Container.ContainerSettings>().ResourcesPath);

            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                var type = item.GetType();
                if (item is SYROVIO.Container.IContainerObject)
                {
                    // Keeps one object per type: a second asset of the same class is skipped
                    // without a message, which also keeps Add from throwing on a duplicate key.
                    if (!objects.ContainsKey(type))
                    {
                        try
                        {
                            var res = item as SYROVIO.Container.IContainerObject;
                            objects.Add(type, res);
                            // The object is already registered here, so if Init throws, the error
                            // is only logged and the object stays available to the getters.
                            if (res is SYROVIO.Container.IContainerObjectInit)
                            {
                                (res as SYROVIO.Container.IContainerObjectInit).Init();
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.Log(e);
                        }
                    }
                }
            }
            isPrepared = true;
        }
    }
    
    /// <summary>
    /// Получить хранилище по классу хранилища.
    /// </summary>
    public static TSettings Get<TSettings>() where TSettings : ScriptableObject, SYROVIO.Container.IContainerObject
    {
        if (typeof(TSettings).IsGenericType)
        {
            throw new System.ArgumentException("Type can't be generic!");
        }
        if (!isPrepared)
        {
            OnBeforeSceneLoadRuntimeMethod();
        }

        // Requesting a base class throws here even when an object of a derived class is loaded.
        if (objects.ContainsKey(typeof(TSettings)))
        {
            return (TSettings)objects[typeof(TSettings)];
        }
        else
        {
            throw new SYROVIO.Container.Exceptions.ScriptableObjectNotFoundException(typeof(TSettings).Name);
        }
    }

    /// <summary>
    /// Получить хранилище по типу.
    /// </summary>
    public static ScriptableObject Get(Type type)
    {
        if (type.IsGenericType)
        {
            throw new System.ArgumentException("Type can't be generic!");
        }
        if (!isPrepared)
        {
            OnBeforeSceneLoadRuntimeMethod();
        }
        if (objects.ContainsKey(type))
        {
            return objects[type] as ScriptableObject;
        }
        else
        {
            throw new SYROVIO.Container.Exceptions.ScriptableObjectNotFoundException(type.Name);
        }
    }

    /// <summary>
    /// Получить список ресурсов, прикрепленных к загрузчику ресурсов.
    /// </summary>
    /// <returns>Список ресурсов</returns>
    public static List<SYROVIO.Container.IContainerObject> GetListResources()
    {
        if (!isPrepared)
        {
            OnBeforeSceneLoadRuntimeMethod();
        }
        // Returns a new list, so callers changing it leave the map untouched.
        return objects.Values.ToList();
    }
}
