using UnityEngine;

/// <summary>
/// GraphicsUtils 渲染辅助类
/// </summary>
public class GraphicsUtils {
    /// <summary>
    /// Blit渲染基础函数
    /// </summary>
    /// <param name="renderTarget">渲染目标纹理</param>
    /// <param name="mat">渲染材质</param>
    public static void Blit(RenderTexture renderTarget, Material mat)
    {
        // A null target renders to the screen.
        Graphics.SetRenderTarget(renderTarget);

        if (renderTarget != null)
        {
            // This tells Unity that drawing into a target without clearing it first is intended,
            // which suppresses the restore warning.
            renderTarget.MarkRestoreExpected();
        }

        RenderQuad(mat);
    }

    /// <summary>
    /// 渲染全屏撕裂的四边形
    /// </summary>
    /// <param name="mat">渲染材质</param>
    public static void RenderQuad(Material mat)
    {
        // LoadOrtho maps 0..1 onto the whole viewport, so the quad covers the full screen. Push
        // and Pop keep the caller's matrices intact.
        GL.PushMatrix();
        {
            // 1. 加载标准正交投影矩阵
            GL.LoadOrtho();
            // 2. 设置渲染通道
            mat.SetPass(0);
            // 3. 四边形渲染
            GL.Begin(GL.QUADS);

            // Input coord
            GL.TexCoord2(0f, 1f);
            // The vertices are given in clockwise order from the top-left, matching the texture
            // coordinates, so the image is not flipped.
            GL.Vertex3(0f, 1f, 0.1f);
            // Input coord
            GL.TexCoord2(1f, 1f);
            GL.Vertex3(1f, 1f, 0.1f);
            // Input coord
            GL.TexCoord2(1f, 0f);
            GL.Vertex3(1f, 0f, 0.1f);
            // Input coord
            GL.TexCoord2(0f, 0f);
            GL.Vertex3(0f, 0f, 0.1f);

            GL.End();
        }
        GL.PopMatrix();
    }

    /// <summary>
    /// 渲染四边形
    /// </summary>
    /// <param name="mat">Mat.</param>
    public static void RenderQuad(Material mat, Rect src, Rect dest)
    {
        GL.PushMatrix();
        {
            // 1. 加载标准正交投影矩阵
            GL.LoadOrtho();
            // 2. 设置渲染通道
            mat.SetPass(0);
            // 3. 四边形渲染
            GL.Begin(GL.QUADS);

            // Input coord
            GL.TexCoord2(0f, 1f);
            // The source rectangle is converted to 0..1 viewport units by dividing by the size of
            // the destination. For example, xMin 100 over a width of 400 gives 0.25.
            GL.Vertex3(src.xMin / dest.width, src.yMax / dest.height, 0.1f);
            // Input coord
            GL.TexCoord2(1f, 1f);
            GL.Vertex3(src.xMax / dest.width, src.yMax / dest.height, 0.1f);
            // Input coord
            GL.TexCoord2(1f, 0f);
            GL.Vertex3(src.xMax / dest.width, src.yMin / dest.height, 0.1f);
            // Input coord
            GL.TexCoord2(0f, 0f);
            GL.Vertex3(src.xMin / dest.width, src.yMin / dest.height, 0.1f);

            GL.End();
        }
        GL.PopMatrix();
    }
}
