// Stand-in for Unity's EventSystem (engine not available here): the pointer is over UI when the host says so.
using System;

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static EventSystem enabledOne;
		static EventSystem() { Engine.Resetting += () => enabledOne = null; }

		/// The enabled EventSystem of the scene, or null when there is none (as in Unity).
		public static EventSystem current
		{
			get { return enabledOne != null ? enabledOne : FindObjectOfType<EventSystem>(); }
			set { enabledOne = value; }
		}

		void OnEnable() { enabledOne = this; }
		void OnDisable() { if (enabledOne == this) enabledOne = null; }

		public bool IsPointerOverGameObject() { return Engine.pointerOverUI; }
		/// The host has one pointer, the mouse and the finger alike, so any pointer id gives its answer.
		public bool IsPointerOverGameObject(int pointerId) { return Engine.pointerOverUI; }
	}
}
