/*
 * Dialog with no logic of its own: Init attaches CancelButton and CustomCloseButton, and both
 * handlers only close the window, so either button dismisses it in exactly the same way.
 */
using ru.alvivex.core.UI.Windows;
using ru.alvivex.core.Utils;
using UnityEngine.UI;

namespace ru.alvivex.game.Ui
{
	public class RewardedWindow: BaseWindow
	{
		public static UnityEngine.GameObject GetPrefab()
		{
			return BaseWindow.GetLinkFromPrefabName("Prefabs/Windows/RewardedWindow");
		}

		protected override void Init()
		{
			GameObjectUtils.FindDescendentTransform(gameObject.transform, "CancelButton").gameObject.GetComponent<Button>().onClick.AddListener(OnCancelButtonClick);
			GameObjectUtils.FindDescendentTransform(gameObject.transform, "CustomCloseButton").gameObject.GetComponent<Button>().onClick.AddListener(OnCloseButtonClick);
		}
		
		private void OnCancelButtonClick()
		{
			Close();
		}
		
		private void OnCloseButtonClick()
		{
			Close();
		}
	}
}
