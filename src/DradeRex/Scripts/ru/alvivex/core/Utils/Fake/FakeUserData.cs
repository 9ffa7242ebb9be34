/*
 * A made-up player whose name is taken at random from a fixed list.
 */
using UnityEngine;

namespace ru.alvivex.core.Utils.Fake
{
    /// <summary>
    /// A made-up player, for bots.
    /// </summary>
    public class FakeUserData
    {
        /// <summary>
        /// Names are not weighted, so each one is equally likely.
        /// </summary>
        private static readonly string[] Names =
        {
            "Alex", "Max", "Kate", "Leo", "Mia", "Nick", "Olga", "Paul", "Rita", "Sam", "Tom", "Vera", "Zoe",
            "Ivan", "Anna", "Ben", "Chloe", "Dan", "Eva", "Fred", "Gleb", "Hana", "Igor", "Jack", "Kira",
            "Lily", "Mark", "Nina", "Oscar", "Pete", "Rose", "Sofia", "Tim", "Ugo", "Vlad", "Wang", "Yuki"
        };

        public string Name;

        public static FakeUserData GetRandom()
        {
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to Length - 1.
            return new FakeUserData { Name = Names[Random.Range(0, Names.Length)] };
        }
    }
}
