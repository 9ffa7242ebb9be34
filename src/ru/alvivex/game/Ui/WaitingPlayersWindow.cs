/*
 * Window with no behaviour of its own beyond loading its prefab and answering false to
 * GetNeedUpdateShield; Init is empty.
 */
using ru.alvivex.core.UI.Windows;

namespace ru.alvivex.game.Ui
{
	public class WaitingPlayersWindow : BaseWindow
	{
		public static UnityEngine.GameObject GetPrefab()
		{
			return BaseWindow.GetLinkFromPrefabName("Prefabs/Windows/WaitingPlayersWindow");
		}

		protected override void Init()
		{
		}

		public override bool GetNeedUpdateShield()
		{
			return false;
		}
	}
}
