/*
 * An empty marker interface implemented by manager classes.
 */
namespace ru.alvivex.core.Managers
{
    public interface IBaseManager
    {
    }
}
