/*
 * Camera image effect that fades the "_Parameter" value of an "Ares/UI/Blink" material between 1
 * and 0. Get attaches or reuses the component and sets blinkType, which installs switchedFunc.
 * StartBlink creates the material, resets timing and picks the direction. OnRenderImage waits out
 * the delay, lerps the parameter and calls switchedFunc at each endpoint. OnDisable destroys the
 * material.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class Blink : MonoBehaviour {
	public enum BlinkTransType {
		Default = 0,
		Hide_To_Show = 1,
		Show_To_hide = 2,
	}

	public enum BlinkType {
		Once = 0,
		Keep = 1,
		PingPong = 2,
		PingPong_Once = 3,
	}

	public delegate void VoidDeleGate();

	private const float PARAMETER_INIT = 1f;		// 过渡参数初始值
	private const float LIFE_TIME = 1f;				// 过渡效果的
	private float m_parameter = PARAMETER_INIT;
	private float m_blinkLifeTime = LIFE_TIME;
	private Material m_material = null;	
	private BlinkType m_blinkType = BlinkType.Once;

	private bool m_start = false;
	private bool m_plus = false;
	private float m_blinkwattingTime = 0f;
	private float m_blinkElapsedTime = 0f;

	public VoidDeleGate switchedFunc;		// 切换时回调
	public BlinkType blinkType {
		set{
			// Assigning replaces the whole callback, so any handler added from outside is dropped.
			if(switchedFunc != null) switchedFunc = null;
			m_blinkType = value;
			switch(m_blinkType){
				case BlinkType.Once:
					switchedFunc += ()=>{
						m_start = false;
						enabled = false;
					};
					break;
				case BlinkType.Keep:
					switchedFunc += ()=>{m_plus = !m_plus;};
					break;
				case BlinkType.PingPong:
					// Resetting elapsed time makes the reverse fade start from its beginning.
					switchedFunc += ()=>{m_blinkElapsedTime = 0f;};
					break;
				case BlinkType.PingPong_Once:
					switchedFunc += ()=>{
						m_blinkElapsedTime = 0f;
						// Reassigning inside the callback installs the Once handler, so the next
						// endpoint stops the effect after one out-and-back.
						blinkType = BlinkType.Once;
					};
					break;
			}
		}
	}

	#region 内建方法
	// Unity Event
	void OnDisable()
	{
		ReleaseMat();
	}
	#endregion

	#region 内部处理
	// 检查资源
	private bool CheckResource()
	{
		if(m_material == null){
			Shader shader = Shader.Find("Ares/UI/Blink");
			if(shader == null){
				enabled = false;
				return false;
			}
			m_material = new Material(shader);
		}
		return true;
	}

	// 重置数据
	private void ResetData()
	{
		m_parameter = PARAMETER_INIT;
		m_start = false;
		m_plus = false;
		m_blinkLifeTime = LIFE_TIME;
		m_blinkElapsedTime = 0f;
		m_blinkwattingTime = 0f;
	}

	// 释放材质
	private void ReleaseMat()
	{
		if(m_material != null) GameObject.Destroy(m_material);
	}
	#endregion

	#region 回调方法
	// Blink
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if(m_start == false || m_material == null){
			Graphics.Blit(source, destination);
			return;
		}

		float deltaTime = Time.deltaTime;
		if(m_blinkwattingTime > 0f){
			m_blinkwattingTime -= deltaTime;
			Graphics.Blit(source, destination);
			return;
		}

		// 否则过渡
		m_blinkElapsedTime += deltaTime;
		if(m_plus){
			// Mathf.Lerp clamps, so the parameter lands exactly on 1 or 0. The switch fires on the
			// following frame. Example: with lifetime 0.5 it reaches 0 once elapsed is 0.5 or
			// more.
			if(m_parameter < PARAMETER_INIT)
				m_parameter = Mathf.Lerp(0f, PARAMETER_INIT, m_blinkElapsedTime / m_blinkLifeTime);
			else{
				m_plus = false;
				if(switchedFunc != null) switchedFunc();
			}
		}else{
			if(m_parameter > 0)
				m_parameter = Mathf.Lerp(PARAMETER_INIT, 0f, m_blinkElapsedTime / m_blinkLifeTime);
			else{
				m_plus = true;
				if(switchedFunc != null) switchedFunc();
			}
		}

		if(m_material != null){
			m_material.SetFloat("_Parameter", m_parameter);
			Graphics.Blit(source, destination, m_material);
		}
	}
	#endregion


	#region 公开接口
	public static Blink Get(Camera camera, BlinkType type = BlinkType.PingPong)
	{
		if(camera != null){
			Blink blink = camera.GetComponent<Blink>();
			if(blink == null) blink = camera.gameObject.AddComponent<Blink>();
			if(blink != null){
				blink.blinkType = type;
				return blink;
			}
		}
		return null;
    }

	// 开始
	public void StartBlink(float lifeTime = 0.5f, float wattingTime = 0f, BlinkTransType transType = BlinkTransType.Default)
	{
		if(CheckResource()){
			ResetData();
			m_blinkLifeTime = lifeTime;
			m_blinkwattingTime = wattingTime;
			switch(transType){
				case BlinkTransType.Show_To_hide:
					m_parameter = PARAMETER_INIT;
					m_plus = false;
					break;
				case BlinkTransType.Hide_To_Show:
					m_parameter = 0f;
					m_plus = true;
					break;
			}
			// Re-enabling is required because the Once handler turns the component off.
			enabled = true;
			m_start = true;
		}
	}
	#endregion
}
