/*
 * Contract for a pool that takes items back through Push.
 */
namespace WelbeVel.Pool.Api
{
    public interface IPool
    {
        void Push(IPoolableItem item);
    }
}
