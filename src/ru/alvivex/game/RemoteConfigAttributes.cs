/*
 * Two attribute structs, for users and the app, with no fields.
 */
namespace ru.alvivex.game
{
    public struct UserAttributes
    {
    }

    public struct AppAttributes
    {
    }
}
