/*
 * Exposes a runtime event that fires when this component's object is destroyed, for listeners
 * added through Callback.
 */
using UnityEngine.Events;
using UnityEngine;

#pragma warning disable 0649
namespace DradeRex.Scripts.ru.alvivex.core.Utils.Physics
{
	public class OnDestroyEvent : UnityEvent
	{
	}

	public class OnDestoryProxy : MonoBehaviour
	{
		public readonly OnDestroyEvent Callback = new OnDestroyEvent();

		private void OnDestroy()
		{
			Callback.Invoke();
		}
	}
}
