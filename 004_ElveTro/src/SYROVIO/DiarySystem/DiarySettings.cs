/*
 * Asset holding the diary pages; Pages returns the serialized list itself, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;
using SYROVIO.Container;

namespace SYROVIO.DiarySystem
{
	public class DiarySettings : ScriptableObject, IContainerObject
	{
		public List<DiaryPage> Pages => pages;

		[SerializeField]
		private List<DiaryPage> pages = new List<DiaryPage>();
	}
}
