/*
 * Lets renderers under a UI object sort together with NGUI widgets. The widget emits one quad at
 * HUDHelper.HUD_Impossible_Position_UIDimensions with a near-transparent colour, which gives it a
 * place in an NGUI draw call. On any update where that draw call's render queue differs from the
 * last one applied, the queue is copied into every material of the child renderers cached in
 * OnAwake. The material is created lazily from a shader found by name; if the shader is missing
 * the component destroys itself. OnFinish destroys the material it holds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIEffect : UIWidget
{
    //debug
    const bool  msr_debug = false;
    /// <summary>
    /// 挂在的物体
    /// </summary>
    public GameObject basedRenderQueueUIWidget;
    #region private 
    /// <summary>
    /// 渲染shader，一般这个shader使用的序列号是正数
    /// 如果时负数 回导致渲染莫属遮挡不正确
    /// </summary>
    Material m_material;
    /// <summary>
    /// 下面所有的renderer 
    /// </summary>
    private Renderer[] childrenRenderers;

    /// <summary>
    /// 渲染层级
    /// </summary>
    int m_renderQueue = 1000;
    #endregion


    #region outter
    
    public override Material material
    {
        get
        {
            // Created once from the named shader; it stays null if Shader.Find fails, and OnAwake
            // then destroys the component.
            if (m_material ==  null)
            {
                Shader shader = Shader.Find("Ares/VertexLit/Diffuse");
                if( shader != null )
                {
                    m_material = new Material(shader);
                }
            }
            return m_material;
        }
        set
        {
            m_material = value;
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    protected override void OnAwake()
    {        
        base.OnAwake();

        //插值法修改 ？color,?alpha,?png 产生报警显示 穿透
        this.color = new Color(1f,1f,1f,0.01f);

        if (this.material == null)
        {
            //如果没有shader，销毁组件
            DestroyObj(this);
        }
        else
        {
            if (childrenRenderers == null)
            {
                // Renderers are gathered once, so children added later keep their own queue.
                childrenRenderers = transform.GetComponentsInChildren<Renderer>();
            }
        }
    }
    /// <summary>
    /// 最大区别在于 awake 是requre调用而start只有存在才会调用
    /// </summary>
    protected override void OnStart()
    {
        //phone compitable
        this.color = new Color(1f, 1f, 1f, 0.005f);
        base.OnStart();
    }

    /// <summary>
    /// 是否被初始化ui后 修改了层级
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Copies only when the draw call's queue differs from the last one applied, so most frames
        // cost a single comparison.
        if (drawCall != null && drawCall.renderQueue != m_renderQueue)
        {
            SetRenderQueueToObject();
        }
    }
    protected override void OnFinish()
    {
        // Destroys whatever material is held, including one assigned through the setter.
        DestroyObj(m_material);
        base.OnFinish();
    }

    //UI代码 banding
    public override void OnFill( BetterList<Vector3> verts ,  BetterList<Vector2> uvs ,  BetterList<Color32> cols)
    {
        // Single quad with all-zero UVs that gives the widget a slot in NGUI's draw call.
        Vector4 v = HUD.HUDHelper.HUD_Impossible_Position_UIDimensions;
        Vector4 u = new Vector4(0f,0f,0f,0f);
        Color32 c = color;

        verts.Add(new Vector3(v.x, v.y));
        verts.Add(new Vector3(v.x, v.w));
        verts.Add(new Vector3(v.z, v.w));
        verts.Add(new Vector3(v.z, v.y));

        uvs.Add(new Vector2(u.x,u.y));
        uvs.Add(new Vector2(u.x, u.w));
        uvs.Add(new Vector2(u.z, u.w));
        uvs.Add(new Vector2(u.z, u.y));

        cols.Add(c);
        cols.Add(c);
        cols.Add(c);
        cols.Add(c);

        // Forwards the filled buffers to onPostFill, passing the vertex count after this quad.
        if (onPostFill != null)
            onPostFill(this, verts.size, verts, uvs, cols);
    }
    #endregion
    #region 序列化层级问题
    /// <summary>
    /// 从向量获取的层级设置到shader中
    /// </summary>
    private void SetRenderQueueToObject()
    {
        if (drawCall != null)
        {
            m_renderQueue = drawCall.renderQueue;
        }

        Log(string.Format("Name[{0}] Queue[{1}] --Frame[{2}]", gameObject.name, m_renderQueue, Time.frameCount));

        if(childrenRenderers !=  null)
        {
            for (int i = 0; i < childrenRenderers.Length; ++i)
            {
                Renderer r = childrenRenderers[i];
                if(r != null)
                {
                    // sharedMaterials are the material assets themselves, so the new queue applies
                    // to every renderer using them, not only these children.
                    Material[] e_ms = r.sharedMaterials;
                    if(e_ms != null)
                    {
                        for (int j = 0; j < e_ms.Length; ++j)
                        {
                            e_ms[j].renderQueue = m_renderQueue;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 销毁编辑器生成的替换shader
    /// 取消渲染的关联
    /// </summary>
    /// <param name="o"></param>
    private void DestroyObj(Object o)
    {
        if (o != null)
        {
            // Object.Destroy is deferred and intended for play mode; in the editor outside play
            // mode DestroyImmediate is used.
            if (Application.isPlaying)
            {
                Object.Destroy(o);
            }
            else
            {
                Object.DestroyImmediate(o);
            }
        }
    }
    /// <summary>
    /// 打印层级关系，调试用
    /// </summary>
    private void Print()
    {
        if (childrenRenderers != null)
        {
            for (int i = 0; i < childrenRenderers.Length; ++i)
            {
                Material[] e_ms = childrenRenderers[i].sharedMaterials;
                if (e_ms != null)
                {
                    for (int j = 0; j < e_ms.Length; ++j)
                    {
                        Material m = e_ms[j];
                        Log(string.Format("GameObj[{0}] Mat[{1}] , Level[{2}]", gameObject.name, m.name, m.renderQueue));
                    }
                }
            }
        }

        if(drawCall != null)
            Log(string.Format("DrawCall Level [{0}] , saved Level [{1}]", drawCall.renderQueue, m_renderQueue));
    }
    
    #endregion

    #region debug
    /// <summary>
    /// The body is empty, so callers still build their format strings but nothing is printed.
    /// </summary>
    private void Log(string str)
    {
    }
    #endregion
}
