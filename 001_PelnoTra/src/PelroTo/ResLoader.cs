
namespace PelroTo
{
    /// <summary>
    /// The pool the role and scene models are spawned from.
    /// </summary>
    public static class ResLoader
    {
        public static SpawnPool pool
        {
            get { return GameObjectPool.Instance.GetPool(PoolName.Role); }
        }
    }
}
