/*
 * Lets a scene object play sound effects that follow it in 3D space. It does this by owning one
 * BindSFXContainer, bound to this object's transform. Play calls create the container lazily.
 * OnEnable and Swap re-bind it to the current owner. Update advances it once per frame. Because of
 * ExecuteInEditMode, the component also runs in the editor.
 */
using UnityEngine;
using UniSound;

[ExecuteInEditMode]
public class SFXPlayer : MonoBehaviour
{
    UniSound.BindSFXContainer m_bindSFXContainer = null;

    /// <summary>
    /// Lazily creates and binds the container on first use, so the play and sequence calls never
    /// see null. StopAll, IsFinished and Update use the field directly and do nothing when no sound
    /// was ever started.
    /// </summary>
    BindSFXContainer bindSFXContainer
    {
        get
        {
            if (m_bindSFXContainer == null)
            { 
                m_bindSFXContainer = new BindSFXContainer();
                m_bindSFXContainer.Bind(transform);
            }
            return m_bindSFXContainer;
        }
    }

    /// <summary>
    /// Exchanges the two players' containers, including sounds still playing. Each container is
    /// then re-bound to its new owner's transform, so its 3D sounds follow that object's position.
    /// Either side may hold null, and a null stays unbound until it is first used.
    /// </summary>
    public void Swap(SFXPlayer other)
    {
        var tmp = other.m_bindSFXContainer;
        other.m_bindSFXContainer = m_bindSFXContainer;
        if (other.m_bindSFXContainer != null)
        {
            other.m_bindSFXContainer.Bind(other.transform);
        }
        m_bindSFXContainer = tmp;
        if (m_bindSFXContainer != null)
        {
            m_bindSFXContainer.Bind(transform);
        }
    }

    /// <summary>
    /// Re-binding on every enable keeps the owner reference pointing at this transform, even for a
    /// container that already existed.
    /// </summary>
    void OnEnable()
    {
        if (m_bindSFXContainer == null)
        {
            m_bindSFXContainer = new BindSFXContainer();
        }
        m_bindSFXContainer.Bind(transform);
    }

    void Update()
    {
        if (m_bindSFXContainer != null)
        {
            m_bindSFXContainer.Update(Time.deltaTime);
        }
    }

    /// <summary>
    /// 所有绑定声音停止
    /// </summary>
    public void StopAll()
    {
        if (m_bindSFXContainer != null)
        {
            m_bindSFXContainer.StopAll();
        }
    }

    /// <summary>
    /// 播放指定声音
    /// </summary>
    public bool PlayById(int id, bool is3d = true)
    {
        return bindSFXContainer.PlayById(id, is3d);
    }

    /// <summary>
    /// 播放指定声音
    /// </summary>
    public bool Play(string name, bool is3d = true)
    {
        return bindSFXContainer.Play(name, is3d);
    }

    /// <summary>
    /// 只有播放停止后，再播放序列id内声音
    /// </summary>
    public void SetSequenceMode(bool flag)
    {
        bindSFXContainer.SetSequence(flag);
    }

    /// <summary>
    /// 判断声音是否播放完成
    /// </summary>
    public bool IsFinished(string name)
    {
        // With no container, nothing has been played, so every name counts as finished.
        if (m_bindSFXContainer == null)
        {
            return true;
        }

        return m_bindSFXContainer.IsFinished(name);
    }
}
