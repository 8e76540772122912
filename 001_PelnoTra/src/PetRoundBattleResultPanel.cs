/*
 * Shows the pet round battle settlement. Awake consumes the stored result, activates the win or
 * fail group, fills the labels, stars and rewards, wires the again and quit buttons, and closes
 * any open PVP battle panel. On a win, stars appear one after another: SetStar starts the first
 * one, and Update starts the next each time the current star's Animation stops, until the score is
 * reached. Update also spins the title light. SetTexture is called afterwards by the result logic
 * and loads the title texture asynchronously.
 */
using UnityEngine;
using Locale;
using Network.Messages;
using Common;
using Network;
using System.Collections.Generic;
using MountAndPet;

/// <summary>
/// 回合宠物战斗结算
/// </summary>
public class PetRoundBattleResultPanel : UIScene
{
    /// <summary>
    /// Fade-in time in seconds for each star's alpha tween.
    /// </summary>
    private const float m_starTweenTime = 0.3f;
    private const float m_starTweenScale = 3f;
    private const string m_starAnimName = "Star";
    private List<UISprite> m_starSprites = new List<UISprite>();
    /// <summary>
    /// One-based index of the next star to play; PlayEffectStar reads slot m_animationIndex - 1.
    /// </summary>
    private int m_animationIndex;
    /// <summary>
    /// How many stars to play, taken from the result score.
    /// </summary>
    private int m_maxAnimationNum;
    /// <summary>
    /// Animation of the star currently playing; Update watches it, and null ends the chain.
    /// </summary>
    private Animation animtion;
    /// <summary>
    /// Light rotation speed in degrees per second around the Z axis.
    /// </summary>
    private const float m_lightSpeed = 20;
    /// <summary>
    /// Set from the result in Awake and passed to PVEBattleAgain when the again button is clicked.
    /// </summary>
    private bool m_isSucc = false;
    private Transform m_lightTrans;
    private const string m_texturePath = "Textures/UI/Result_panel";
    private void Awake()
    {
        //初始化成功或失败标识
        m_isSucc = false;

        // Reading result marks the stored result consumed, so the logic class will not show it
        // again.
        PetRoundBattleResult bttleResult = Singleton<PanelLogicManager>.Instance.petRoundBettleResult.result;

        if (bttleResult != null)
        {
            Transform winPoint = this.transform.Find("Anchor/Offset/Point/WinPoint");
            Transform failPoint = this.transform.Find("Anchor/Offset/Point/FailPoint");
            Transform againBtn = this.transform.Find("Anchor/Offset/Point/BtnPoint/Again_Button");
            Transform quitBtn = this.transform.Find("Anchor/Offset/Point/BtnPoint/Quit_Button");
            quitBtn.Find("Describel").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.Pet_RoundResult_QuitLabel);

            // An m_res of 0 counts as a win; any other value takes the fail branch.
            if (bttleResult.m_res == 0)
            {
                //战斗成功
                m_isSucc = true;
                winPoint.gameObject.SetActive(true);
                failPoint.gameObject.SetActive(false);
                Success(bttleResult, winPoint);
                againBtn.Find("Describel").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.Pet_RoundResult_Challenge);
            }
            else
            {
                //战斗失败
                m_isSucc = false;
                winPoint.gameObject.SetActive(false);
                failPoint.gameObject.SetActive(true);
                Fail(failPoint);
                againBtn.Find("Describel").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.Pet_RoundResult_Again);
            }

            // For PVP the again button is hidden and the quit button moves to its parent's origin.
            if (!bttleResult.isPVE)
            {
                //PVP 
                //无奖励，再次挑战按钮隐藏（PVE、PVP的UI进来是不一样的，所以这里的处理方式有别于PVP进来的判断）
                againBtn.gameObject.SetActive(false);
                quitBtn.localPosition = Vector3.zero;
            }

            UIEventListener.Get(againBtn.gameObject).onClick += OnClick_AgainBattle;
            UIEventListener.Get(quitBtn.gameObject).onClick += OnClick_Quite;
        }
         
        //结算界面起来之后，对战界面要关闭
        MountAndPet.PetPVPBattlePanel panel =  Singleton<UIManager>.Instance.FindUISceneByType<MountAndPet.PetPVPBattlePanel>();
        if (panel != null)
        {
            Singleton<UIManager>.Instance.CloseScene(panel, true);
        }
    }

    /// <summary>
    /// 再次挑战（可能是重新挑战PVP）
    /// </summary>
    private void OnClick_AgainBattle(GameObject go)
    {
        // Only when PVEBattleAgain returns false are the battle field closed and this panel
        // dismissed; a true return leaves both open.
        if (!Singleton<MountAndPet.PetActivityManager>.Instance.PVEBattleAgain(m_isSucc))
        {
            if (WorldState.activeScene != null)
            {
                WorldState.activeScene.turnbasedMultiController.CloseBattleFiled();
            }

            CloseSelf();
        }
    }

    /// <summary>
    /// 退出
    /// </summary>
    private void OnClick_Quite(GameObject go)
    {
        if (WorldState.activeScene != null)
        {
            WorldState.activeScene.turnbasedMultiController.CloseBattleFiled();
        }
        CloseSelf();
        // The quit signal is emitted after this panel has been closed.
        Game.Sig.PetRoundBattle.emit_PetBattleSceneQuit();
    }

    /// <summary>
    /// 关闭本界面
    /// </summary>
    private void CloseSelf()
    {
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);
    }


    /// <summary>
    /// 战斗成功
    /// </summary>
    private void Success(PetRoundBattleResult result, Transform winPoint)
    {
        //标题名字赋值            
        winPoint.Find("WinTitlePoint/WinTitle").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.Pet_RoundResult_SuccTitle);

        m_lightTrans = winPoint.Find("WinTitlePoint/Winlight");

        SetStar(result, winPoint);
       
        //设置奖励
        SetPrize(result, winPoint);
    }
    /// <summary>
    /// 二次调用（界面之后才加载成功的纹理）
    /// </summary>
    public void SetTexture()
    {
        // The callback looks the panel up again instead of using this one; if no result panel
        // exists when loading finishes, the texture is unloaded.
        TextureLoader.AsyncLoadTexture(m_texturePath, (retObject) =>
        {
            PetRoundBattleResultPanel resultPanel = Singleton<SinglePanelMgr>.Instance.TryGetPetRoundBattleResultPanel();
            Texture2D tex = retObject as Texture2D;
            if (resultPanel != null)
            {
                UITexture title = resultPanel.transform.FindChild("Anchor/Offset/Point/WinPoint/WinTitlePoint/Title_Texture").GetComponent<UITexture>();
                if (title != null && tex != null)
                {
                    title.mainTexture = tex;
                }
                resultPanel.AddDynaUsedTextures(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
            resultPanel = null;

        });

    }
    private void SetStar(PetRoundBattleResult result, Transform winPoint)
    {
        if (result != null && winPoint != null)
        {
            Transform starPoint = winPoint.Find("WinTitlePoint/StarPoint");
            string starName = "SmallStar";
            string nullStarName = "SmallStar_bk";
            m_starSprites.Add(starPoint.Find("Star1").GetComponent<UISprite>());
            m_starSprites.Add(starPoint.Find("Star2").GetComponent<UISprite>());
            m_starSprites.Add(starPoint.Find("Star3").GetComponent<UISprite>());
            // Example: with score 2, stars 1 and 2 get "SmallStar" at alpha 0 and play in turn,
            // and star 3 shows the empty sprite.
            m_maxAnimationNum = result.m_score;

            for (int i = 0; i < m_starSprites.Count; i++)
            {
                UISprite sStar = m_starSprites[i];
                if (i < result.m_score)
                {
                    sStar.spriteName = starName;
                    sStar.alpha = 0;
                    // Only the first star is started here; the rest follow from Update as each
                    // animation ends.
                    if (i == 0)
                    {
                        //播放第一颗星
                        m_animationIndex = 1;
                        PlayEffectStar();
                    }
                }
                else
                {
                    sStar.spriteName = nullStarName; 
                }
            }
        }
    }
    private void PlayEffectStar()
    {
        // The second check keeps the index within the three sprites even when the score is above
        // 3.
        if (m_animationIndex <= m_maxAnimationNum && m_animationIndex - 1 < m_starSprites.Count)
        {
            UISprite sprite = m_starSprites[m_animationIndex - 1];
            TweenAlpha tweenAlpha = sprite.gameObject.RequireComponent<TweenAlpha>();
            if (tweenAlpha != null)
            {
                // The tween is reset and configured each time so that every star fades from 0 to
                // 1.
                tweenAlpha.ResetToBeginning();
                tweenAlpha.from = 0;
                tweenAlpha.to = 1;
                tweenAlpha.duration = m_starTweenTime;
                tweenAlpha.PlayForward();
            }

            // With no Animation component, the chain stops after this star. With an Animation that
            // lacks the clip, isPlaying stays false, so the next star starts on the following
            // frame.
            animtion = sprite.transform.GetComponent<Animation>();
            if (animtion != null && animtion.GetClip(m_starAnimName) != null)
            {
                animtion.Play(m_starAnimName);
            }
            m_animationIndex++;
        }
        else
        {
            // Clearing this stops Update from calling again once every star has played.
            animtion = null;
        }
    }
    void Update()
    {
         if (animtion != null && animtion.isPlaying == false)
         {
             PlayEffectStar();
         }

        RotateLight();
    }
    //挑战成功的光转圈圈
    private void RotateLight()
    {
        if (m_lightTrans != null)
        {
            // Example: at 60 frames per second each frame adds about 0.33 degrees, one full turn
            // in 18 seconds.
            m_lightTrans.localEulerAngles += new Vector3(0, 0, Time.deltaTime * m_lightSpeed);
        }
    }
    /// <summary>
    /// 获取奖励
    /// </summary>
    private void SetPrize(PetRoundBattleResult result, Transform winPoint)
    {
        if (result != null && winPoint != null)
        {
            winPoint.Find("WinPrize/ExpPoint/Num").GetComponent<UILabel>().text = result.m_exp + "";
            winPoint.Find("WinPrize/MoneyPoint/Num").GetComponent<UILabel>().text = UIData.GetStrNum((ulong)result.m_coin, 4);

            Transform itemPoint = winPoint.Find("WinPrize/ItemPoint");
            //PVP 无实物奖励
            if (result.isPVE)
            {
                //item奖励
                if (result.m_itemList != null)
                {
                    for (int i = 0; i < result.m_itemList.Count; i++)
                    {
                        // Items beyond the number of ItemPoint children are skipped; for example,
                        // 5 items with 4 slots show only the first 4.
                        if (i < itemPoint.childCount)
                        {
                            PveItem pveItem = result.m_itemList[i];
                            LoadPrizeItem(itemPoint.GetChild(i), pveItem.m_id, pveItem.m_num);
                        }
                    }
                }
            }
            else
            {
                //没有道具奖励直接隐藏ItemPoint
                itemPoint.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 加载道具
    /// </summary>
    /// <param name="parentPoint">父物体坐标</param>
    private void LoadPrizeItem(Transform parentPoint, int itemId, int num)
    {
        GameObject itemObject = ItemSet.SetItem(parentPoint.gameObject, itemId, (uint)num, true, false);
        if (itemObject != null)
        {
            // The collider lets the item receive the click below.
            itemObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
            itemObject.RequireComponent<UIDragScrollView>();
            itemObject.transform.localPosition = Vector3.zero;
            // The item ID is stored in the object name so the click handler can recover it with
            // TryParse.
            itemObject.name = itemId.ToString();
            //点击响应
            UIEventListener.Get(itemObject).onClick = delegate(GameObject _go)
            {
                if (_go != null)
                {
                    int itemID = -1;
                    if (int.TryParse(_go.name, out itemID))
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemID, _go, true, null, null, true);
                    }
                }
            };
        }
    }

    /// <summary>
    /// 战斗失败
    /// </summary>
    private void Fail(Transform failPoint)
    {
        //标题名字赋值
        failPoint.Find("FailTitle").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.Pet_RoundResult_FailTitle);
        failPoint.Find("Describel").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.Pet_RoundResult_FailLabel);

        // Win and fail each point m_lightTrans at their own light, so Update rotates whichever one
        // is shown.
        m_lightTrans = failPoint.Find("FailTitle/faillight");
    }

    protected override void OnPreDestroy()
    {
    }
}
