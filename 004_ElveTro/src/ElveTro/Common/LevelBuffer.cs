using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ElveTro.Common.Generic;
using ElveTro.Common.Helpers;

namespace ElveTro.Common
{
	/// <summary>
	/// Keeps the scene's IObject instances and the subset that are also IManager, rebuilt on every
	/// scene load or SceneLoaded event.
	/// </summary>
	public class LevelBuffer : SingleObjectInScene<LevelBuffer>
	{
		private IList<IObject> objects;
		private IList<IManager> managers;

		public static IList<IObject> Objects
		{
            get
            {
                return instance.objects;
            }
		}

        public static IList<IManager> Managers
        {
			get
			{
                return instance.managers;
			}
		}

        protected override void OnAwake()
        {
            OnInitScene();
            // Both a scene load and a SceneLoaded event rebuild the lists, so objects added with
            // RegisterObject are dropped at the next scene.
            SceneManager.sceneLoaded += (s, l) => OnInitScene();
            EM.StartListening(EventTypes.SceneLoaded, s => OnInitScene());
		}

        private void OnInitScene()
        {
            objects = InterfaceHelper.FindObjects<IObject>();
            managers = objects.Where(x => x is IManager).Select(x => x as IManager).ToList();
        }

		public static void RegisterObject(IObject obj)
		{
            instance.objects.Add(obj);
		}

		public static T GetManager<T>() where T : class, IManager
		{
			// SingleOrDefault throws if two managers match T, so each manager type must appear
			// once per scene.
			return instance.managers.SingleOrDefault(x => x is T) as T;
		}
	}
}
