/*
 * Splash-style window that closes itself four seconds after Init through MonoBehaviour.Invoke,
 * without waiting for any input.
 */
using ru.alvivex.core.Managers;
using ru.alvivex.core.UI.Windows;
using ru.alvivex.core.Utils;
using UnityEngine;

namespace ru.alvivex.game.Ui
{
	public class StartWindow: BaseWindow
	{
		public static UnityEngine.GameObject GetPrefab()
		{
			return BaseWindow.GetLinkFromPrefabName("Prefabs/Windows/StartWindow");
		}

		protected override void Init()
		{
			Invoke(nameof(Close), 4f);
		}
		
		public override bool GetNeedUpdateShield()
		{
			return false;
		}
	}
}
