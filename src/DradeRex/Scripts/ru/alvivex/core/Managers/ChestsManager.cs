/*
 * Checks chests against a UserData and applies them. CanOpenChest compares the owned amounts with
 * the price. AddChestToUser changes amounts through AddItemAmount, and each change raises a save.
 * AddChestToUser does not check the price itself, and a short balance is clamped at zero.
 */
using ru.alvivex.core.Data.Dynamic.User;
using ru.alvivex.core.Data.Static.Chest;
using UnityEngine;

namespace ru.alvivex.core.Managers
{
    public class ChestsManager : MonoBehaviour, IBaseManager
    {
        public bool CanOpenChest(ChestStaticData chest, UserData user)
        {
            // A negative price counts as 0, and an empty Price list makes this true.
            return chest.Price.TrueForAll(price => user.HasItem(price.Resource, (uint) Mathf.Max(0, price.Amount)));
        }

        /// <summary>
        /// Takes the price, then gives the constant reward and a random amount, MinAmount to
        /// MaxAmount inclusive, of each item.
        /// </summary>
        public void AddChestToUser(ChestStaticData chest, UserData user)
        {
            foreach (var price in chest.Price)
            {
                // The price comes first, and a balance below the price ends at 0.
                user.AddItemAmount(price.Resource, -price.Amount);
            }

            foreach (var reward in chest.ConstantReward)
            {
                user.AddItemAmount(reward.Resource, reward.Amount);
            }

            foreach (var item in chest.Items)
            {
                // Random.Range over ints excludes its upper bound, hence the +1. For example, Min
                // 2 and Max 5 gives Range(2, 6), which is 2 to 5. Min 3 and Max 1 gives Range(3,
                // 4), which is always 3.
                user.AddItemAmount(item.Resource, Random.Range(item.MinAmount, Mathf.Max(item.MinAmount, item.MaxAmount) + 1));
            }
        }
    }
}
