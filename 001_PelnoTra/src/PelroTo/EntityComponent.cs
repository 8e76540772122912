/*
 * A Unity component that links a game object to an Entity through an owner reference and a numeric
 * id that can be set only once.
 */
using UnityEngine;

namespace PelroTo
{
    public class EntityComponent : MonoBehaviour
    {
        private ulong m_id;
        public ulong id
        {
            get
            {
                return m_id;
            }

            set
            {
                // Only the first non-zero assignment sticks. Later assignments are silently
                // ignored, and assigning 0 leaves the id open.
                if (m_id == 0UL)
                {
                    m_id = value;
                }
            }
        }

        private Entity m_owner;
        public Entity owner
        {
            get
            {
                return m_owner;
            }
        }

        public virtual void SetOwner(Entity owner)
        {
            m_owner = owner;
        }
    }

}
