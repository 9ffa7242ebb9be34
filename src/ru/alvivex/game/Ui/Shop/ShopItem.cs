/*
 * List entry for one item that can be locked or unlocked. While enabled, it listens to its own
 * Button and to the God user's UserDataChangedEvent, and it redraws on every data change.
 * OnDisable removes both listeners, so a disabled entry stops reacting.
 */
using ru.alvivex.core.Data.Static;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using ru.alvivex.core.Utils.SimpleList;
using UnityEngine;
using UnityEngine.UI;

namespace ru.alvivex.game.Ui.Shop
{
	public class ShopItem : SimpleListItem
	{
		private void OnEnable()
		{
			gameObject.GetComponent<Button>().onClick.AddListener(OnClick);
			GameManager.instance.GetManager<GameDynamicDataContainer>().God.UserDataChangedEvent.AddListener(UpdateInternal);
		}
		
		private void OnDisable()
		{
			gameObject.GetComponent<Button>().onClick.RemoveListener(OnClick);
			GameManager.instance.GetManager<GameDynamicDataContainer>().God.UserDataChangedEvent.RemoveListener(UpdateInternal);
		}

		/// <summary>
		/// Entries whose Data is not a ResourceStaticData are left untouched. The icon and the
		/// Selected marker are set only when God holds the item, so a locked entry keeps whatever
		/// they showed before.
		/// </summary>
		protected override void UpdateInternal()
		{
			var data = Data as ResourceStaticData;
			
			if (data == null)
				return;
			
			var unlocked = GameManager.instance.GetManager<GameDynamicDataContainer>().God.HasItem(data, 1u);
			GameObjectUtils.FindDescendentTransform(gameObject.transform, "Locked").gameObject.SetActive(!unlocked);
			GameObjectUtils.FindDescendentTransform(gameObject.transform, "Unlocked").gameObject.SetActive(unlocked);
			
			if(unlocked)
			{
				GameObjectUtils.FindDescendentTransform(gameObject.transform, "Icon").GetComponent<Image>().sprite = data.Icon;
				
				var selected = GameManager.instance.GetManager<SkinManager>().IsActiveSkin(data);
				GameObjectUtils.FindDescendentTransform(gameObject.transform, "Selected").gameObject.SetActive(selected);
			}
		}
		
		/// <summary>
		/// A click on an item that God does not hold does nothing.
		/// </summary>
		private void OnClick()
		{
			var data = Data as ResourceStaticData;
			if (GameManager.instance.GetManager<GameDynamicDataContainer>().God.HasItem(data, 1u))
			{
				GameManager.instance.GetManager<SkinManager>().ActivateSkin(data);
			}
		}
	}
}
