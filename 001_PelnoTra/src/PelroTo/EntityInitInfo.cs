/*
 * Abstract creation data for an entity: code, id, and x/z ground position; subclasses provide the
 * resource path and name.
 */
namespace PelroTo
{
    using Network.Messages;

    public abstract class EntityInitInfo
    {
        public ulong m_code;
        public uint m_id;
        public float m_x;
        public float m_z;

        protected EntityInitInfo()
        {
        }

        public abstract string GetResourcePath();

        public abstract string MakeName();
    }
}
