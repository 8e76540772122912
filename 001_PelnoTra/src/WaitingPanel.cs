/*
 * Shows a waiting spinner. Start builds a sprite animation under the anchor and a dot that Update
 * moves in a circle around it. Update also closes the panel once the timeout set by SetParameters
 * expires, calling the callback at most once. Without SetParameters the clock stays null, so the
 * panel stays open until ClosePanel is called.
 */
using UnityEngine;

using Common;
using CommonHelper = Common.CommonHelper;
using Common.CommonHelper;

//转圈动画需求
public class WaitingPanel : UIScene {

  private GameObject m_background;  //全屏阻挡按钮
  private GameObject m_centerAnchor;
  // 超时间机器
  private Clocks m_timeOutClock = null;
  // 超时调用方法，仅限一次调用
  private OnTimeout m_onTimeout = null;

  private static string ms_spriteAnimeDragonPath = "UI/Atlas/NewAtlas/LoadingAnime_Dragon";

  /// <summary>
  /// Static, so the atlas is fetched once and reused by later panels.
  /// </summary>
  private static UIAtlas m_spriteAnime_dragon = null;

  private static string ms_spritePointPath = "Textures/loading/dian";

  private GameObject m_dragonBar = null;

  private GameObject m_dianObj = null;

  /// <summary>
  /// Radius of the dot's orbit, set from the animation's drawn width in InitAnime.
  /// </summary>
  private float m_radius = 0.0f;

  /// <summary>
  /// Angular speed in radians per second, so one turn takes about 2 seconds.
  /// </summary>
  private float m_rad = 3.14f;

  private float m_elapsedTime = 0.0f;

  public GameObject centerAnchor
  {
      get { return m_centerAnchor; }
  }

  void Awake() {
    m_centerAnchor = transform.FindChild("Anchor").gameObject;
    m_background = gameObject.transform.FindChild("Anchor/Offset/Background")
      .gameObject;
  }

  void Start() {
    base.Start();
    InitPanelObjects();
  }

  void Update()
  {
      float deltaTime = Time.deltaTime;

      PlayAnime(deltaTime);

      if (m_timeOutClock != null && m_timeOutClock.OverTime()) {
          if (null != m_onTimeout) {
              m_onTimeout();
              m_onTimeout = null;
          }
          ClosePanel();
      }
  }

  /// <summary>
  /// Each call starts a new clock and replaces any pending callback; the default time is 10.
  /// </summary>
  public void SetParameters(float time = 10f, OnTimeout onTimeout = null) {
    m_timeOutClock = new Clocks(time);
    m_timeOutClock.SetAlarm();
    m_onTimeout = onTimeout;
  }

  public void ClosePanel() {
      UIManager.sharedInstance.CloseScene(this);
  }

  private void InitPanelObjects()
  {
      InitAnime();
  }

  private void InitAnime()
  {
      if (m_spriteAnime_dragon == null)
      {
          m_spriteAnime_dragon = UIResourPath.sprintAnimeDragonAtlas;
      }

      if (m_centerAnchor != null)
      {
          m_dragonBar = NGUITools.AddChild(m_centerAnchor);

          if (m_dragonBar != null)
          {
              m_dragonBar.name = "DragonBar";

              Vector2 size = CommonHelper.UIHelps.DrawSpriteAnime(m_dragonBar, m_spriteAnime_dragon, "0001",16, 2);
              // The animation's width becomes the orbit radius, and the dot starts at angle 0 on
              // that circle.
              m_radius = size.x;

              m_dianObj = NGUITools.AddChild(m_centerAnchor);

              if (m_dianObj != null)
              {
                  m_dianObj.name = "DianPic";
                  CommonHelper.UIHelps.DrawTexture(m_dianObj, ms_spritePointPath, 2);
                  m_dianObj.transform.localPosition = (Vector2)(new Vector2(m_radius, 0));
              }
          }
      }
  }

  private void PlayAnime(float deltaTime)
  {
      if (m_dianObj != null)
      {
          m_elapsedTime += deltaTime;
          // Angle grows by m_rad per second of accumulated frame time, with cosine for x and sine
          // for y around the anchor.
          m_dianObj.transform.localPosition = (Vector2)(new Vector2(Mathf.Cos(m_elapsedTime * m_rad) * m_radius, Mathf.Sin(m_elapsedTime * m_rad) * m_radius));
      }
  }
}
