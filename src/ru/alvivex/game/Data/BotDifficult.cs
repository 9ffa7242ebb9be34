/*
 * Bot difficulty levels, numbered explicitly from Easy 0 to Hard 2.
 */
namespace ru.alvivex.game.Data
{
    public enum BotDifficult
    {
        Easy = 0,
        Normal = 1,
        Hard = 2
    }
}
