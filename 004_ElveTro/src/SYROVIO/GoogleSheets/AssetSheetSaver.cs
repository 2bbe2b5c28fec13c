/*
 * Writes a ScriptableObject into the folder as indented JSON, named after the asset or after its
 * type when it has no name, with the type name first under m_Script. Json.NET would normally
 * follow the type's properties; FieldResolver makes it use the type's own fields instead, either
 * public or SerializeField ones, and not NonSerialized ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace SYROVIO.GoogleSheets
{
	/// <summary>
	/// Saves a filled asset as its Resources file, folder/name.json: "m_Script" and its serialized
	/// fields (public and [SerializeField] ones).
	/// </summary>
	public class AssetSheetSaver : ISheetSaver
	{
		private readonly string folder;

		public AssetSheetSaver(string folder)
		{
			this.folder = folder;
		}

		public void Save(ScriptableObject obj)
		{
			var json = JObject.FromObject(obj, JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new FieldResolver() }));
			json.AddFirst(new JProperty("m_Script", obj.GetType().Name));
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, (string.IsNullOrEmpty(obj.name) ? obj.GetType().Name : obj.name) + ".json"), json.ToString());
		}

		private class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var fields = new List<MemberInfo>();
				// Inserting each class's fields at position 0 puts base-class fields ahead of
				// derived ones. The walk stops before ScriptableObject, so Unity's own members
				// stay out.
				for (var t = objectType; t != null && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
					fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))));
				return fields;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				// Json.NET treats private fields as unreadable and unwritable unless told
				// otherwise, which would drop the SerializeField ones.
				property.Readable = property.Writable = true;
				return property;
			}
		}
	}
}
