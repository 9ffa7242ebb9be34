/*
 * Skin kinds; ShopData selects its lists and price chests by them.
 */
namespace ru.alvivex.game.Data
{
    public enum SkinType
    {
        Skin,
        TextSkin
    }
}
