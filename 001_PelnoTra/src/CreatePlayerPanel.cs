/*
 * Runs the create-character screen in two stages: first a ring of six career cards that the player
 * spins by dragging or clicking, then, once a centered and open card is clicked, a 3D model of
 * that career that plays a chain of morph animations. Update calls Tick each frame for card input,
 * then moves the model through idle, before-morph, morph, after-morph and looping idle by checking
 * which Animation field is set and has stopped. Most state lives in shared fields: m_selectCareer,
 * the three model references, the single vfxCont and the drag flags. InitCreatePanel must
 * instantiate the card panel before CardInitialize and FindPanelComponent, because both look it up
 * by name. Server replies arrive through the registered message handlers: a create result sends
 * the enter-game request, and a map change tears the panel down.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using Common;
using CommonHelper = Common.CommonHelper;
using PelnoTra;
using Database;
using Network;
using Network.Messages;
using Locale;
using GameLogic;
using PelroTo;
using PelroTo.VFX;

public class CreatePlayerPanel : UIScene
{
    /// <summary>
    /// Rotation step in degrees. It is the per-frame step while a clicked card turns to the center,
    /// the stop tolerance for that turn, and the largest per-frame step when snapping after a drag.
    /// </summary>
    private const int m_automaticSpeed = 10;
    /// <summary>
    /// Remaining angle at or below which the drag-end snap counts as finished and stops.
    /// </summary>
    private const float m_minEnouhgAngle = 0.1f;
    /// <summary>
    /// Per-call rotation that StartCircle passes to CircleCylinder.
    /// </summary>
    private const float m_startSpeed = 0.1f;
    private const string m_cardSelectPath = "g_2";
    /// <summary>
    /// Card world-z range for the depth tint. SetColor maps z 3.73 to full brightness and z 7.73 to
    /// 70/255; m_colorRatio is (255-70)/(7.73-3.73) = 46.25 per unit of z.
    /// </summary>
    private const float m_minPositionZ = 3.73f;
    private const float m_maxPositionZ = 7.73f;
    private const float m_minColorNum = 70.0f;
    private const float m_maxColorNum = 255f;
    private const string m_cardDisappearPath = "ui/g_1";
    /// <summary>
    /// Radar sprite name pattern; IntializeDescriblePanel fills the placeholder with the selected
    /// career number.
    /// </summary>
    private const string m_radarNamePathStr = "reda{0}";
    /// <summary>
    /// A full turn in degrees, used to wrap card 1's angle near 0/360. BeganToAppearPos also uses
    /// it as a divisor.
    /// </summary>
    private const float m_scale = 360.0f;
    /// <summary>
    /// Added to the slide-in start offset in BeganToAppearPos so the model starts beyond the scaled
    /// screen width.
    /// </summary>
    private const int m_extraLength = 2;
    /// <summary>
    /// Duration in seconds of the slide-in tween in ModelAppearMove.
    /// </summary>
    private const float m_modelAppearTime = 0.3f;

    #region Model
    /// <summary>
    /// Sentinel that GetPosition returns when its raycast hits nothing. Callers compare against it
    /// with == and !=, so it must not be a point that can really be hit.
    /// </summary>
    private static Vector3 m_invalidPosition = new Vector3(-100, -100, -100);
    /// <summary>
    /// Card renderers paired with their last camera-space depth. Tick re-sorts this list every
    /// frame to set render queues.
    /// </summary>
    private List<CardMeshHolder> m_cardMeshList = new List<CardMeshHolder>();
    /// <summary>
    /// Set only when the after-morph stage ends or AfterMorph is called. OnClick_Role needs it
    /// before it replays the morph chain and clears it again, so one click is accepted per cycle.
    /// </summary>
    private bool m_clickMark = false;
    /// <summary>
    /// Handles returned by VFXManager.PlayAt. Zero means nothing is playing, and DestoryManagerVFX
    /// removes each non-zero handle and resets it to zero.
    /// </summary>
    private uint m_knightFallVFXID = 0;
    private uint m_soulReaperFallVFXID = 0;
    private uint m_bravoFallVFXID = 0;
    private uint m_VFXID = 0;
    /// <summary>
    /// Career id of the current selection; -1 until a card is clicked. OnClick_Type parses it from
    /// the card's parent name and the career buttons change it. Most PlayerDesc lookups and the
    /// sound clip names depend on it.
    /// </summary>
    private int m_selectCareer = -1;
    /// <summary>
    /// The model now on display: either m_highModel or m_morphModel, swapped by ChangeModel during
    /// the morph chain.
    /// </summary>
    private GameObject m_model;
    private GameObject m_lampstand;
    /// <summary>
    /// Stage markers for the morph chain in Update. A stage is active while its field is non-null,
    /// and each stage clears its field when it hands over, so every transition fires once.
    /// </summary>
    private Animation m_changeIdleAnimation;
    private Animation m_beforeChangeAnimation;
    private Animation m_shapeChangeAnimation;
    private Animation m_afterChangeAnimation;
    private GameObject m_drag;
    private GameObject m_point;
    /// <summary>
    /// One bind-effect container shared by the card highlight and the model effects. Each user
    /// re-binds it to its own transform before playing.
    /// </summary>
    private BindVFXContainer vfxCont;
    private GameObject m_highModel;
    private GameObject m_morphModel;
    /// <summary>
    /// Career-specific child whose Animation holds the sound clips. SoundAnimationPlay does nothing
    /// while it is null.
    /// </summary>
    private Transform m_soundPlayTrans;
    /// <summary>
    /// Local Euler angles applied to the high model in InitializeHighModel.
    /// </summary>
    private Vector3 m_modelRotation = new Vector3(6.5f, 173, -2.56f);

    private void AddModelEventListener()
    {
        // m_drag is assigned in FindPanelComponent, which AddPanelEventListener follows, so the
        // handlers are attached only when that object was found.
        if (m_drag != null)
        {
            UIEventListener.Get(m_drag).onDrag += OnDrag_Role;
            UIEventListener.Get(m_drag).onClick += OnClick_Role;
        }
    }

    private void ShowCareerModelRelated()
    {
        // Describes and voices the career first, then loads its models. Loading also starts the
        // idle animation that opens the morph chain.
        ShowCareerRelated();
        LoadAllDisplayModel();
    }

    ///<summary>
    /// 加载所有需要用到的高模资源
    ///</summary>
    private void LoadAllDisplayModel()
    {
        // LoadHighModel sets m_model on success. Copying it back into m_highModel keeps both
        // fields equal, or both null after a failed load that followed UnloadModel.
        LoadHighModel();
        m_highModel = m_model;
        // The morph model is loaded after the high model, is parented under m_point and stays
        // inactive until Update swaps it in.
        LoadMorphModel();
        // Binds the weapon and hit effects to whichever model is now m_model.
        AddNonMorphVfx();
    }

    private void ChooseSoundPlayTrans()
    {
        // If the career matches none of these five branches, m_soundPlayTrans keeps the transform
        // chosen for the previous career.
        if (m_selectCareer == (int)Career.Knight)
        {
            m_soundPlayTrans = transform.Find("Anchor/Offset/Show_Player/SoundAnimationModel/Knigh");
        }
        else if(m_selectCareer == (int)Career.Magician)
        {
            m_soundPlayTrans = transform.Find("Anchor/Offset/Show_Player/SoundAnimationModel/Magician");
        }
        else if (m_selectCareer == (int)Career.Bravo)
        {
            m_soundPlayTrans = transform.Find("Anchor/Offset/Show_Player/SoundAnimationModel/Bravo");
        }
        else if (m_selectCareer == (int)Career.SoulReaper)
        {
            m_soundPlayTrans = transform.Find("Anchor/Offset/Show_Player/SoundAnimationModel/SoulReaper");
        }
        else if (m_selectCareer == (int)Career.Mechanic)
        {
            m_soundPlayTrans = transform.Find("Anchor/Offset/Show_Player/SoundAnimationModel/Mechanic");
        }
    }

    ///<summary>
    /// 每帧进行的一些数据的维护
    ///</summary>
    private void Update()
    {
        // Card input runs first. The checks below form a one-way chain: idle ends, then
        // before-morph, then morph, then after-morph, then a looping idle. Each check tests a
        // different field, so several stages can advance in the same frame only when an animation
        // finishes at once.
        Tick();
        // True once the idle clip started by PlayMorphIdleAnimation or OnClick_Role has stopped.
        if (IsMorphIdle())
        {
            PlayBeforeMorphAnimation();
        }

        // IsBeforeMorph excludes career value 4, so for that career this branch does not swap
        // models. SoulReaperChangeToMorph performs the same swap when it is called.
        if (IsBeforeMorph())
        {
            if (m_morphModel != null)
            {
                // Clearing the marker first stops this branch from running again next frame.
                m_beforeChangeAnimation = null;
                // ChangeModel copies the placement onto the morph model, hides the high model and
                // shows the morph model.
                ChangeModel(m_model, m_morphModel);
                m_model = m_morphModel;
                PlayMorphAnimation();
                PlayMorphVFX();
            }
            else
            {
                // This branch leaves m_beforeChangeAnimation set, so it repeats every frame until
                // a morph model exists or the field is cleared.
                PanelTool.Mask_Panel(10); //有遮罩才能点击右边按钮
            }
        }

        // When the morph clip ends, the high model is swapped back, its after-morph clip starts
        // and its persistent effects are re-bound.
        if (IsMorph())
        {
            m_shapeChangeAnimation = null;
            if (m_highModel != null)
            {
                ChangeModel(m_model, m_highModel);
                m_model = m_highModel;
                PlayAfterMorphAnimation();
                AddNonMorphVfx();
            }
        }

        // After-morph has finished: loop the rest idle and allow a click to start the chain again.
        if (IsAfterMorph())
        {
            m_afterChangeAnimation = null;
            PlayAfterMorphIdle();
            m_clickMark = true;
        }
    }

    /// <summary>
    /// Effects are played through the shared container, bound to the current model. Up to three
    /// looping effects are taken from the career's PlayerDesc row, and each one is skipped when its
    /// path is empty.
    /// </summary>
    private void AddNonMorphVfx()
    {
        if (vfxCont == null)
        {
            // Created on demand, because DestoryBindVFX sets the container to null.
            vfxCont = new BindVFXContainer();
        }
        if (m_model != null)
        {
            vfxCont.Bind(m_model.transform);
            Database.PlayerDesc playerDesc = Database.PlayerDesc.Get(m_selectCareer);
            if (playerDesc != null)
            {
                if (!string.IsNullOrEmpty(playerDesc.vfx_1))
                {
                    // vfx_1 attaches to the child named slot_2 under the right-weapon slot, not to
                    // the slot itself. All three effects use the UIRole layer, like the model.
                    vfxCont.Play(EquipTool.ResetLoginVFXPath(playerDesc.vfx_1), true, SlotTool.FindSlotTransform(SlotTool.GetSlotTransform(m_model.transform, SlotTool.Slot.RightWeapon, null), "slot_2", null)
                        , null, LayerMask.NameToLayer("UIRole"));
                }
                if (!string.IsNullOrEmpty(playerDesc.vfx_2))
                {
                    vfxCont.Play(EquipTool.ResetLoginVFXPath(playerDesc.vfx_2), true, SlotTool.GetSlotTransform(m_model.transform, SlotTool.Slot.LeftWeapon, null)
                        , null, LayerMask.NameToLayer("UIRole"));
                }
                if (!string.IsNullOrEmpty(playerDesc.vfx_3))
                {
                    vfxCont.Play(EquipTool.ResetLoginVFXPath(playerDesc.vfx_3), true, SlotTool.GetSlotTransform(m_model.transform, SlotTool.Slot.Hit, null)
                        , null, LayerMask.NameToLayer("UIRole"));
                }
            }
        }
    }

    public void AfterMorph()
    {
        // Ends the after-morph stage without the looping idle that Update would otherwise start,
        // and re-enables the click replay.
        m_afterChangeAnimation = null;
        m_clickMark = true;
    }

    private bool IsMorphIdle()
    {
        return m_changeIdleAnimation != null && !m_changeIdleAnimation.isPlaying;
    }

    ///<summary>
    /// 播放变身前的变身的机制动画
    ///</summary>
    private void PlayBeforeMorphAnimation()
    {
        // Clearing the idle marker first keeps IsMorphIdle from firing again.
        m_changeIdleAnimation = null;
        if (m_model != null)
        {
            m_beforeChangeAnimation = m_model.GetComponent<Animation>();
            if (m_beforeChangeAnimation != null)
            {
                // WrapMode.Once makes isPlaying become false at the end of the clip. IsBeforeMorph
                // depends on that.
                m_beforeChangeAnimation.wrapMode = WrapMode.Once;
                PanelTool.PlayAnimation(m_beforeChangeAnimation, "Shapechange_before");
            }
            // Called only when a model exists. The sound below plays even without one.
            PlayBeforeMorphVfx();
        }
        SoundAnimationPlay("Sound_Shapechange_before");
    }

    private bool IsBeforeMorph()
    {
        // Career value 4 is excluded here; see Update.
        return m_beforeChangeAnimation != null && m_selectCareer != 4 && !m_beforeChangeAnimation.isPlaying;
    }

    ///<summary>
    /// 得到变身的模型
    ///</summary>
    private void LoadMorphModel()
    {
        string highModelPath = null;
        // The row comes from Database.PlayerDesc.Get(m_selectCareer); the morph model path is its
        // changehighmodel field.
        highModelPath = Database.PlayerDesc.Get(m_selectCareer).changehighmodel;
        ResHolder resHolder = PelnoTra.EquipTool.LoadModelForEquipment(EquipTool.ResetLoginModelPath(highModelPath), true);
        if (resHolder)
        {
            // The mask raised by LoadHighModel is removed once the morph model is back.
            PanelTool.UN_MaskPanel();
            // If ResUnLoad has marked the panel as torn down, the result is unloaded instead of
            // being kept.
            if (!m_isCreatePanelDestory)
            {
                m_morphModel = resHolder.go;
                // ChangeModel recognises this name and stores the model back into m_morphModel
                // when it is swapped out.
                m_morphModel.name = "morph";
                m_morphModel.transform.parent = m_point.transform;
                // Makes sure the morph model carries a CreatePlayerAnimEvent component.
                Common.UnityUtils.RequireComponent<CreatePlayerAnimEvent>(m_morphModel);
                // Hidden until Update swaps it in.
                m_morphModel.SetActive(false);
            }
            else
            {
                Transform morphTrans = resHolder.go.transform;
                GameAssetsLoader.Unload(ref morphTrans);
            }
        }
    }

    ///<summary>
    /// 播放变身时的机制动画
    ///</summary>
    private void PlayMorphAnimation()
    {
        if (m_model != null)
        {
            // IsMorph watches this field. If the model has no Animation component it stays null
            // and the chain stops at this stage.
            m_shapeChangeAnimation = m_model.GetComponent<Animation>();
            PlayLoginShowAnimation(m_shapeChangeAnimation);
        }
    }

    private void PlayMorphVFX()
    {
        if (vfxCont != null)
        {
            // Re-binding first makes the morph effect follow the model that has just been shown.
            if (m_model != null)
            {
                vfxCont.Bind(m_model.transform);
                PlayMorphVfx();
            }
        }
    }

    private bool IsMorph()
    {
        return m_shapeChangeAnimation != null && !m_shapeChangeAnimation.isPlaying;
    }

    ///<summary>
    /// 播放变身后的机制动画
    ///</summary>
    private void PlayAfterMorphAnimation()
    {
        if (m_model != null)
        {
            // IsAfterMorph watches this field; Update cleared the morph marker just before.
            m_afterChangeAnimation = m_model.GetComponent<Animation>();
            if (m_afterChangeAnimation != null)
            {
                // The wrap mode is set on the clip state and on the component, so the clip does
                // not loop and isPlaying turns false when it ends.
                AnimationState aftershapechange = m_afterChangeAnimation["Shapechange_after"];
                if (aftershapechange != null)
                {
                    aftershapechange.wrapMode = WrapMode.Once;
                }
                m_afterChangeAnimation.wrapMode = WrapMode.Once;
                PanelTool.PlayAnimation(m_afterChangeAnimation, "Shapechange_after");
            }
        }
        // The sound plays even when the model or clip is missing.
        SoundAnimationPlay("Sound_Shapechange_after");
    }

    private bool IsAfterMorph()
    {
        return m_afterChangeAnimation != null && !m_afterChangeAnimation.isPlaying;
    }

    ///<summary>
    /// 召唤机制出四等状态
    ///</summary>
    public void PlayAfterMorphIdle()
    {
        if (m_model != null)
        {
            // A local variable is used, so none of the stage fields are set and the chain ends
            // here.
            Animation afterChangeAnimation = m_model.GetComponent<Animation>();
            string animationName = "Shapechange_idle_rest";
            if (afterChangeAnimation != null && afterChangeAnimation[animationName] != null)
            {
                // Cross-fades over 0.2 s into the rest idle and loops it. Nothing happens if the
                // clip does not exist.
                afterChangeAnimation.CrossFade(animationName, 0.2f);
                afterChangeAnimation.wrapMode = WrapMode.Loop;
            }
        }
    }

    public void KnightFallVFX()
    {
        // Runs only after the bind container has been created. The effect is placed at the model's
        // x with a fixed y and z, and its handle is kept so DestoryManagerVFX can remove it.
        if (vfxCont != null)
        {
            PlayerDesc playerDesc = Database.PlayerDesc.Get(m_selectCareer);
            if (playerDesc != null)
            {
                // A second call replaces the stored handle, so only the latest effect is removed
                // by DestoryManagerVFX.
                m_knightFallVFXID = VFXManager.Instance.PlayAt(EquipTool.ResetLoginVFXPath(playerDesc.fall_vfx), new Vector3(m_modelPos.x, 0.444f, -0.938f), LayerMask.NameToLayer("UIRole"), null, 1f, false, false);
            }
        }

    }

    public void SoulReaperFallVFX()
    {
        if (vfxCont != null)
        {
            PlayerDesc playerDesc = Database.PlayerDesc.Get(m_selectCareer);
            if (playerDesc != null)
            {
                // Same as KnightFallVFX apart from the value 1.1f in place of 1f and the handle
                // field used.
                m_soulReaperFallVFXID = VFXManager.Instance.PlayAt(EquipTool.ResetLoginVFXPath(playerDesc.fall_vfx), new Vector3(m_modelPos.x, 0.444f, -0.938f), LayerMask.NameToLayer("UIRole"), null, 1.1f, false, false);
            }
        }

    }

    public void BravoFallVFX()
    {
        if (vfxCont != null)
        {
            PlayerDesc playerDesc = Database.PlayerDesc.Get(m_selectCareer);
            if (playerDesc != null)
            {
                // Unlike the two methods above, the path goes to PlayAt without ResetLoginVFXPath.
                // The y is also lower and the last flag is true.
                m_bravoFallVFXID = VFXManager.Instance.PlayAt(playerDesc.fall_vfx, new Vector3(m_modelPos.x, -0.0833f, -0.938f), LayerMask.NameToLayer("UIRole"), null, 1.1f, false, true);
            }
        }
    }
    public void SoulReaperChangeToMorph()
    {
        // Clearing the before-morph marker stops Update from running its own swap as well.
        m_beforeChangeAnimation = null;
        string highModelPath = null;
        highModelPath = Database.PlayerDesc.GetChangeHighModelPath(Database.PlayerDesc.Get(m_selectCareer).changehighmodel);
        // Does nothing if the morph model never loaded.
        if (m_morphModel != null)
        {
            ChangeModel(m_model, m_morphModel);
            m_model = m_morphModel;
            // Sets the morph marker so Update's IsMorph stage swaps back to the high model once
            // the clip ends.
            m_shapeChangeAnimation = m_model.GetComponent<Animation>();
            PlayLoginShowAnimation(m_shapeChangeAnimation);
            PlayMorphVFX();
        }
    }

    private void PlayLoginShowAnimation(Animation animation)
    {
        // Plays the LoginShow clip once; the clip is used as the morph animation.
        if (animation != null)
        {
            animation.wrapMode = WrapMode.Once;
            PanelTool.PlayAnimation(animation, "LoginShow");
        }
        // The sound plays even when no Animation component was passed.
        SoundAnimationPlay("Sound_LoginShow");
    }

    public void PlayBrokenGlassVFX()
    {
        PlayerDesc playerDesc = Database.PlayerDesc.Get(m_selectCareer);
        // Plays at the origin with the raw glass_vfx path. The handle goes into m_VFXID, which
        // DestoryManagerVFX clears.
        if (playerDesc != null)
            m_VFXID = VFXManager.Instance.PlayAt(playerDesc.glass_vfx, new Vector3(0f, 0f, 0f), LayerMask.NameToLayer("UIRole"), null, 1f, false, true);
    }

    private void PlayBeforeMorphVfx()
    {
        // Plays through whatever the container is bound to at that moment.
        // PlayBeforeMorphAnimation calls it while the high model is current.
        PlayerDesc playerDesc = Database.PlayerDesc.Get(m_selectCareer);
        if (playerDesc != null)
        {
            if (vfxCont != null)
            {
                vfxCont.Play(EquipTool.ResetLoginVFXPath(playerDesc.before_morph_vfx), true, null, null, LayerMask.NameToLayer("UIRole"), 1.1f);
            }
        }
    }

    private void PlayMorphVfx()
    {
        // PlayMorphVFX binds the container to the morph model before calling this.
        PlayerDesc playerDesc = Database.PlayerDesc.Get(m_selectCareer);
        if (playerDesc != null)
        {
            if (vfxCont != null)
            {
                vfxCont.Play(EquipTool.ResetLoginVFXPath(playerDesc.morph_vfx), true, null, null, LayerMask.NameToLayer("UIRole"), 1.1f);
            }
        }
    }

    private void ChangeModel(GameObject preModel, GameObject bodyModel)
    {
        // Copying parent and local transform onto the incoming model lets the swap happen without
        // a visible jump.
        bodyModel.transform.parent = preModel.transform.parent;
        bodyModel.transform.localPosition = preModel.transform.localPosition;
        bodyModel.transform.localScale = preModel.transform.localScale;
        bodyModel.transform.localRotation = preModel.transform.localRotation;
        // The outgoing model is stored back into its field by name, so the hidden model can be
        // swapped in again later.
        if (preModel.name == "morph")
        {
            m_morphModel = preModel;
        }
        else if (preModel.name == "high")
        {
            m_highModel = preModel;
        }
        // The old model is hidden before the new one is shown, and the new one is re-layered so
        // the UIRole camera renders it.
        preModel.SetActive(false);
        bodyModel.SetActive(true);
        Common.UnityUtils.SetLayerRecursively(bodyModel.transform, UnityEngine.LayerMask.NameToLayer("UIRole"));
    }

    private void DestoryBindVFX()
    {
        // Stops every effect and drops the container. The next caller creates a fresh one.
        if (vfxCont != null)
        {
            vfxCont.StopAll();
            vfxCont = null;
        }     
    }

    private void DestoryManagerVFX()
    {
        // Each handle is removed only when non-zero and then reset, so repeated calls are
        // harmless.
        if (m_VFXID != 0)
        {
            VFXManager.Instance.Remove(m_VFXID);
            m_VFXID = 0;
        }
        if (m_knightFallVFXID != 0)
        {
            VFXManager.Instance.Remove(m_knightFallVFXID);
            m_knightFallVFXID = 0;
        }
        if (m_soulReaperFallVFXID != 0)
        {
            VFXManager.Instance.Remove(m_soulReaperFallVFXID);
            m_soulReaperFallVFXID = 0;
        }
        if (m_bravoFallVFXID != 0)
        {
            VFXManager.Instance.Remove(m_bravoFallVFXID);
            m_bravoFallVFXID = 0;
        }
    }

    private void DestorySceneVFX()
    {
        // Destroys the whole instantiated card panel. Renaming it first means
        // GameObject.Find("CreateCardPanel") stops matching it before Unity's deferred Destroy
        // takes effect at the end of the frame.
        if (card != null)
        {
            card.name = "dead";
            UnityEngine.Object.Destroy(card.gameObject);
        }
    }
    ///<summary>
    /// 得到高模型
    ///</summary>
    private void LoadHighModel()
    {
        // A mask covers the panel while the model loads. It is removed when the model comes back.
        PanelTool.Mask_Panel(10f);
        string highModelPath = null;

        Database.PlayerDesc playerDesc = Database.PlayerDesc.Get(m_selectCareer);
        if (playerDesc != null)
        {
            List<visibleEquip> visibleEquipList = new List<visibleEquip>();
            // Collects the row's equipment ids. Indexes where TryGet fails are skipped.
            for (int i = 0; i < playerDesc.Model.GetArrayCount(); i++)
            {
                int equipmentID = 0;
                if (playerDesc.Model.TryGet(i, out equipmentID))
                {
                    visibleEquip visibleEquip = new visibleEquip();
                    visibleEquip.m_equipID = (uint)equipmentID;

                    visibleEquipList.Add(visibleEquip);
                }
            }

            // The model is built from the row's three model paths, each mapped through
            // ResetLoginModelPath.
            Transform t = EquipTool.CreatUIPlayerModelByName((Career)m_selectCareer, EquipTool.ResetLoginModelPath(playerDesc.model_1), EquipTool.ResetLoginModelPath(playerDesc.model_2), EquipTool.ResetLoginModelPath(playerDesc.model_3), withPath: true);

            if (t != null)
            {
                PanelTool.UN_MaskPanel();
                // A model that arrives after teardown is unloaded and not shown.
                if (!m_isCreatePanelDestory)
                {
                    // InitializeHighModel renames the model right after this.
                    t.name = "high";
                    m_highModel = t.gameObject;
                    m_model = m_highModel;
                    InitializeHighModel();
                    // Starts the idle clip. When it ends, Update begins the morph chain.
                    PlayMorphIdleAnimation();
                }else
                {
                    GameAssetsLoader.Unload(ref t);
                    t = null;
                }
            }
                
        }
    }

    private void InitializeModelLampstand()
    {
        // The lampstand is placed only while the panel is alive. It is parented under m_point with
        // a fixed offset and tilt; Rotate is relative, so each call adds another 0.6 degrees on x.
        if (m_lampstand != null && !m_isCreatePanelDestory)
        {
            m_lampstand.transform.parent = m_point.transform;
            m_lampstand.transform.localPosition = new Vector3(0, -0.28f, -0.009f);
            m_lampstand.transform.Rotate(new Vector3(0.6f, 0f, 0f));
            m_lampstand.transform.localScale = new Vector3(1, 1, 1);
            UnityUtils.SetLayerRecursively(m_lampstand.transform, LayerMask.NameToLayer("UIRole"));
        }
    }

    private void PlayMorphIdleAnimation()
    {
        if (m_model != null)
        {
            // Setting the idle marker hands the model to Update's chain once this clip stops.
            m_changeIdleAnimation = m_model.GetComponent<Animation>();
            if (vfxCont == null)
            {
                // Creates the container so the morph effects that follow have one to play through.
                vfxCont = new BindVFXContainer();
            }
            PlayShapeChangeIdleAnimation(m_changeIdleAnimation, false);
        }
    }

    private void PlayShapeChangeIdleAnimation(Animation animation, bool isCrossFede)
    {
        // Both paths use the m_changeIdleAnimation field. The click path cross-fades over 0.4 s
        // from whatever is playing; the first play starts directly through PanelTool.
        string animationName = "Shapechange_idle";
        if (m_changeIdleAnimation != null)
        {
            // Once mode lets isPlaying turn false, which IsMorphIdle needs.
            m_changeIdleAnimation.wrapMode = WrapMode.Once;
            if (isCrossFede)
            {
                if (m_changeIdleAnimation[animationName] != null)
                {
                    m_changeIdleAnimation.CrossFade(animationName, 0.4f);
                }
            }
            else
            {
                PanelTool.PlayAnimation(m_changeIdleAnimation, animationName);
            }
            SoundAnimationPlay("Sound_Shapechange_idle");
        }
    }

    private void SoundAnimationPlay(string name)
    {
        if (m_soundPlayTrans != null)
        {
            Animation anim = m_soundPlayTrans.GetComponent<Animation>();
            if (anim != null)
            {
                // The clip name is the base name followed by the career number; for career 2,
                // Sound_LoginShow becomes Sound_LoginShow2. The clip plays on the career's sound
                // transform.
                StringBuilder builder = Common.StringUtils.newStringBuilder;
                builder.Append(name);
                builder.Append(m_selectCareer);
                anim.wrapMode = WrapMode.Once;
                PanelTool.PlayAnimation(anim, builder.ToString());                
            }
        }
    }

    private void InitializeHighModel()
    {
        // The name becomes Model plus the career number, so ChangeModel's check for the name high
        // does not match this model.
        m_model.name = "Model" + m_selectCareer;
        // Placed under the same m_point as the morph model, at m_modelPos and m_modelRotation with
        // unit scale, and re-layered for the UIRole camera.
        m_model.transform.parent = m_point.transform;
        m_model.transform.localPosition = m_modelPos;
        m_model.transform.localEulerAngles = m_modelRotation;
        m_model.transform.localScale = Vector3.one;
        Common.UnityUtils.SetLayerRecursively(m_model.transform, UnityEngine.LayerMask.NameToLayer("UIRole"));
        m_model.SetActive(true);
    }

    private void OnClick_Role(GameObject go)
    {
        // Runs only after the chain has finished. Clearing the mark blocks further clicks until
        // the after-morph stage sets it again.
        if (m_clickMark)
        {
            if (m_model != null)
            {
                m_clickMark = false;
                m_changeIdleAnimation = m_model.GetComponent<Animation>();
                // Cross-fades into the idle clip. Update's chain then runs again from the
                // before-morph stage.
                PlayShapeChangeIdleAnimation(m_changeIdleAnimation, true);
            }
        }
    }

    private void OnDrag_Role(GameObject go, Vector2 m)
    {
        if (m_model != null)
        {
            // Turns the model about its y axis by the horizontal drag delta; dragging right
            // (positive x) turns it negatively.
            m_model.transform.Rotate(0, -m.x, 0);
        }
        if (m_lampstand != null)
        {
            // The lampstand turns by the same amount so it stays aligned with the model.
            m_lampstand.transform.Rotate(0, -m.x, 0);
        }
    }
    #endregion

    #region Card
    /// <summary>
    /// Slot transform of the clicked card. While non-null, Tick turns the ring step by step until
    /// this card reaches its rest angle.
    /// </summary>
    private Transform m_selectCareerTran;
    /// <summary>
    /// +1 when the clicked card is at positive world x, otherwise -1. It sets the sign of the click
    /// rotation and of the final correction.
    /// </summary>
    private int m_factor;
    private int m_clickSpeed = m_automaticSpeed;
    /// <summary>
    /// Cleared by ResetCardData once a card is confirmed, which blocks further card clicks.
    /// </summary>
    private bool m_isClickAllow = true;

    /// <summary>
    /// Drag state. isDrag means a drag is turning the ring. dargUnvalid means the pointer left the
    /// UI surface during a drag. dragUnvalidAndDragEndStop means the drag-end snap finished while
    /// the pointer was off the surface.
    /// </summary>
    private bool isDrag;
    private bool dargUnvalid;
    private bool dragUnvalidAndDragEndStop;
    /// <summary>
    /// Last UI-layer hit point, used as the previous sample for drag angles. PressUp resets it to
    /// the sentinel.
    /// </summary>
    private Vector3 m_position = Vector3.zero;
    /// <summary>
    /// Default-layer hit point recorded at press time; PressIsDrag measures movement against it.
    /// </summary>
    private Vector3 m_clickPosition = Vector3.zero;
    /// <summary>
    /// Set when a card is confirmed. It stops drag input and the depth tint in Tick.
    /// </summary>
    private bool m_isCardPanelDestory = false;
    /// <summary>
    /// Card last hit by PressIsDrag's raycast. PressUp treats it as clicked when the press was not
    /// a drag.
    /// </summary>
    private GameObject m_clickCard;
    private bool isFirstPress;
    /// <summary>
    /// Sign of the front card's last x movement while dragging. GetEndCard and DragEndCircle use it
    /// to pick the snap target and direction.
    /// </summary>
    private int m_dragDirectionMark;
    /// <summary>
    /// Horizontal world-space movement below which a press still counts as a click.
    /// </summary>
    private float m_clickOrDragLength = 0.02f;

    /// <summary>
    /// Set when a drag ends. Tick keeps snapping the ring until StopDragEndCircle clears it.
    /// </summary>
    private bool isDragEnd;
    private int m_circleDirection;
    /// <summary>
    /// Snap target chosen once per drag end and cleared when the snap stops or a new drag frame
    /// runs.
    /// </summary>
    private Transform dragEndCard;

    /// <summary>
    /// True until the first card interaction. Tick highlights card 1 once while it holds.
    /// </summary>
    private bool isStartCirlce = true;

    /// <summary>
    /// Public flags set by the back and select-player buttons. createPlayer_state also makes
    /// OnPreDestroy skip its PanelDestroy call.
    /// </summary>
    public bool seletPlayer_state;
    public bool createPlayer_state;

    private bool IsClickCircle()
    {
        // A card slot selected by a click means the ring is still turning toward it.
        return m_selectCareerTran != null;
    }

    private void ClickCircle()
    {
        CareerLine careerLine;
        // The card's local y tells where it is on the ring, because the ring's turn is cancelled
        // on each card (see CircleCylinder).
        float selectCardNowEulerY = m_selectCareerTran.localEulerAngles.y;
        if (m_careerLine.TryGetValue(m_selectCareerTran.name, out careerLine))
        {
            // Inside the stop window the ring is snapped exactly and stopped; otherwise it steps
            // once more this frame.
            if (IsClickCircleCanStop(selectCardNowEulerY, careerLine))
            {
                CorrectOffsetPosition(careerLine, selectCardNowEulerY);
                ClickCircleStop();
            }
            else
            {
                ContinueClickCircle();
            }
        }
    }

    private void CorrectOffsetPosition(CareerLine careerLine, float eulerY)
    {
        // Turns the ring through the remaining gap and counter-turns the cards. With endLine 300,
        // y 305 and factor 1, the cards turn -5 and the card lands on 300.
        int factor = m_factor;
        m_cylinder.Rotate(0, Math.Abs(careerLine.endLine - eulerY) * factor, 0);
        CircleCardParentTrans(-Math.Abs(careerLine.endLine - eulerY) * factor);
    }

    private bool IsClickCircleCanStop(float selectCardNowEulerY, CareerLine selectCardCareerLine)
    {
        // Open window of ±m_clickSpeed around the rest angle; with endLine 120 and speed 10, only
        // y strictly between 110 and 130 stops. The angles are compared without wrapping across
        // 0/360.
        return selectCardNowEulerY > selectCardCareerLine.endLine - m_clickSpeed && selectCardNowEulerY < selectCardCareerLine.endLine + m_clickSpeed;
    }

    private void ClickCircleStop()
    {
        // After the sort the last slot is the one with the smallest world z; other code treats
        // that slot as the front card.
        m_parentTrans.Sort(SortTrans);
        m_selectCareerTran = null;
        PlayCircleStopSound();
    }

    private void ContinueClickCircle()
    {
        if (m_cylinder != null)
        {
            // One step of m_clickSpeed times the side factor, that is 10 degrees a frame.
            m_cylinder.Rotate(0, m_clickSpeed * m_factor, 0);
            CircleCardParentTrans(-m_clickSpeed * m_factor);
        }
    }

    public void OnClick_Type(GameObject go)
    {
        // The slot is selected first, so a click that is not confirmed still starts the ring
        // turning toward this card.
        SetSelectCard(go);
        // The career comes from the slot name ("1" to "6"). A name that is not a number leaves 0.
        int.TryParse(go.transform.parent.name, out m_selectCareer);
        CareerLine careerLine;
        if (IsClickCardEffective() && m_careerLine.TryGetValue(m_selectCareerTran.name, out careerLine))
        {
            float cardEulerY = m_selectCareerTran.localEulerAngles.y;
            // Only a click on a card already resting at the center can confirm it; other clicks
            // only turn the ring and move the highlight.
            if (IsClickMiddleCard(go.name, cardEulerY, careerLine))
            {
                if (IsSelectCareerEffective(go))
                {
                    // Confirms the card: stops card input, shows the model camera and mask, sends
                    // the other cards away and tweens this one. Its tween's finish later calls
                    // CardToModel.
                    CreatePlayerAnimEvent.ClickCard();
                    ResetCardData();
                    PrepareShowSelectModel();
                    ShowSelectModel(go);
                }
                else
                {
                    // Setting m_isCardAvailable to false makes Tick return early, freezing the
                    // cards until the message's confirm button calls StartCard.
                    m_isCardAvailable = false;
                    ButtonInformation buttonInfo = new ButtonInformation();
                    buttonInfo.buttonName = TextManager.Instance.GetTextConfirm();
                    buttonInfo.buttonFunc = StartCard;
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.CreatePlayer_CareerNotOpen), buttonInfo);
                    PlayCardBindVFX(m_selectCareerTran);
                }
            }
            else
            {
                PlayCardBindVFX(m_selectCareerTran);
            }
        }
    }

    private void StartCard()
    {
        m_isCardAvailable = true;
    }

    private void SetSelectCard(GameObject clickObject)
    {
        isStartCirlce = false;
        if (vfxCont != null)
        {
            vfxCont.StopAll();
        }
        // Side is judged by the clicked card's world x: x = 0.8 gives +1, x = -0.3 gives -1, and
        // exactly 0 gives -1.
        m_factor = clickObject.transform.position.x > 0 ? 1 : -1;
        m_selectCareerTran = clickObject.transform.parent;
    }

    private bool IsClickCardEffective()
    {
        // m_selectCareerTran is set in SetSelectCard just before this check, so in practice this
        // reads m_isClickAllow.
        return m_isClickAllow && m_selectCareerTran != null;
    }

    private bool IsCardNoMean(GameObject go)
    {
        // Card slot 6 can never be confirmed, whatever the career table says.
        return go.name == "6";
    }

    private bool IsClickMiddleCard(string name, float cardEulerY, CareerLine cardCareerLine)
    {
        // A card counts as at the center only when the clicked object is that card and its angle
        // is within ±3° of its rest angle, across 0°/360° (card "1" rests at 0°).
        return name == m_selectCareerTran.name && Mathf.Abs(Mathf.DeltaAngle(cardEulerY, cardCareerLine.endLine)) < 3;
    }

    private bool IsSelectCareerEffective(GameObject go)
    {
        bool isEffective = false;
        // A null object, or any card other than 6, falls through to the career table's open
        // switch.
        if (go != null && IsCardNoMean(go))
        {
            isEffective = false;
        }
        else
        {
            isEffective = IsCareerOpen(m_selectCareer);
        }
        return isEffective;
    }

    private void ResetCardData()
    {
        // Marks the card stage as over: drag input and tint stop, the confirmed slot is kept in
        // m_selectCard, and clicks are refused.
        m_isCardPanelDestory = true;
        m_selectCard = m_selectCareerTran;
        m_selectCareerTran = null;
        m_isClickAllow = false;
    }

    private void PrepareShowSelectModel()
    {
        // The model camera inside the card panel is turned on; the back button and the 2D
        // background are hidden.
        card.Find("Player3D/ModelPoint/Camera").gameObject.SetActive(true);
        m_panelMask.gameObject.SetActive(true);
        m_backBut.gameObject.SetActive(false);
        transform.Find("Anchor/Offset/BG").gameObject.SetActive(false);
        if (vfxCont != null)
        {
            vfxCont.StopAll();
        }
    }

    private int SortTrans(Transform a, Transform b)
    {
        // Orders by world z, largest first, so the card with the smallest z ends up last. Null
        // entries and equal z compare as equal.
        if (a != null && b != null)
        {
            if (a.position.z < b.position.z)
            {
                return 1;
            }
            if (a.position.z > b.position.z)
            {
                return -1;
            }
        }
        return 0;
    }

    public bool isCardPanelDestory
    {
        get
        {
            return m_isCardPanelDestory;
        }
    }

    private bool IsFirstPressDragCircle()
    {
        // Once the card stage is over no press is read and the drag flag is forced off.
        if (m_isCardPanelDestory)
        {
            isDrag = false;
        }
        else
        {
            CheckIsPress();
        }
        return isDrag;
    }

    private bool DragUnvalidChangeToValid()
    {
        if (!m_isCardPanelDestory)
        {
            // A drag that left the UI surface resumes as soon as the pointer hits the surface
            // again. The drag flags are reset and the highlight effect is stopped.
            if (GetPosition(PelroTo.LayerUtils.UI) != m_invalidPosition && dargUnvalid)
            {
                isDrag = true;
                isDragEnd = false;
                dargUnvalid = false;
                dragUnvalidAndDragEndStop = false;

                if (vfxCont != null)
                {
                    vfxCont.StopAll();
                }

                return true;
            }
        }
        return false;
    }

    private bool DragValid()
    {
        if (isDrag)
        {
            // Leaving the surface ends the drag and starts the snap, unless a snap already
            // finished while off-surface. The invalid flag lets DragUnvalidChangeToValid resume
            // it.
            if (GetPosition(PelroTo.LayerUtils.UI) == m_invalidPosition)
            {
                if (!dragUnvalidAndDragEndStop)
                {
                    isDrag = false;
                    isDragEnd = true;
                }
                dargUnvalid = true;

                return false;
            }

            // Still on the surface: keep dragging and clear any off-surface state.
            isDrag = true;
            isDragEnd = false;
            dargUnvalid = false;
            dragUnvalidAndDragEndStop = false;
        }
        return true;
    }

    private void CheckIsPress()
    {
        // Down is read before up, so a press and release in the same frame are both handled.
        CheckPressDown();
        CheckPressUp();
    }

    private void CheckPressDown()
    {
        // Input.GetMouseButtonDown is true only in the frame the button goes down; isFirstPress
        // then stays set until PressUp.
        if (Input.GetMouseButtonDown(0))
        {
            isFirstPress = true;
            MousePressDown();
        }

        CheckDragOrClick();
    }

    private void CheckDragOrClick()
    {
        // While pressed, before a drag is decided, both start points are filled in if the
        // press-down raycast missed. The press becomes a drag once the pointer moves far enough.
        if (isFirstPress && !isDrag && !dargUnvalid)
        {
            if (m_position == m_invalidPosition)
            {
                m_position = GetPosition(PelroTo.LayerUtils.UI);
            }

            if (m_clickPosition == m_invalidPosition)
            {
                m_clickPosition = GetPosition(LayerMask.NameToLayer("Default"));
            }

            if (m_clickPosition != m_invalidPosition)
            {
                isDrag = PressIsDrag();

                // A press that turns into a drag cancels any click rotation and hides the
                // highlight.
                if (isDrag)
                {
                    if (vfxCont != null)
                    {
                        vfxCont.StopAll();
                    }
                    m_selectCareerTran = null;

                    isDragEnd = false;
                    isStartCirlce = false;
                }
            }
        }
    }

    private void MousePressDown()
    {
        PressDown();
    }

    private void CheckPressUp()
    {
        if (Input.GetMouseButtonUp(0))
        {
            PressUp();
        }
    }

    private void PressDown()
    {
        m_position = GetPosition(PelroTo.LayerUtils.UI);
        m_clickPosition = GetPosition(LayerMask.NameToLayer("Default"));
    }

    private bool PressIsDrag()
    {
        // Samples the pointer and records which card is under it for a possible click.
        Vector3 nowPosition = GetPosition(LayerMask.NameToLayer("Default"));
        RaycastHit cardHit = new RaycastHit();
        if (Physics.Raycast(ScreenPointToRay(), out cardHit, 1000,  PelroTo.LayerUtils.LayerToMask(LayerMask.NameToLayer("Default"))))
        {
            m_clickCard = cardHit.collider.gameObject;
        }

        // If a click rotation is running, it is retargeted to the card under the pointer and the
        // press is not treated as a drag.
        if (m_selectCareerTran != null)
        {
            m_selectCareerTran = m_clickCard.transform.parent;
            return false;
        }

        // Threshold example: press at x 0.100 and pointer now at 0.115 gives 0.015 < 0.02, still a
        // click; at 0.130 the gap is 0.03, so it becomes a drag.
        if (Math.Abs(nowPosition.x - m_clickPosition.x) < m_clickOrDragLength)
        {
            return false;
        }

        return true;
    }

    private void PressUp()
    {
        // Clearing the last sample makes the next drag start fresh and not jump from an old point.
        m_position = m_invalidPosition;
        if (isDrag)
        {
            // Ending a drag hands over to DragEndCircle, which snaps the nearest card to its slot.
            isDragEnd = true;
            isDrag = false;
        }
        else if (!dargUnvalid)
        {
            // A press that never became a drag is a click on the card recorded by PressIsDrag.
            if (m_clickCard != null)
            {
                OnClick_Type(m_clickCard);

                isDrag = false;
                m_clickCard = null;
            }
        }
        dargUnvalid = false;
        dragUnvalidAndDragEndStop = false;
        isFirstPress = false;
    }

    private void DragCircle()
    {
        // The last slot is the front card after the previous sort. Its x before and after rotation
        // gives the drag direction when the same card is still in front.
        string firstCareer = m_parentTrans[m_parentTrans.Count - 1].name;
        float firstCarrerX = m_parentTrans[m_parentTrans.Count - 1].position.x;
        OnChangeCardPosition();
        string nowFirstCareer = m_parentTrans[m_parentTrans.Count - 1].name;
        float nowFirstCareerX = m_parentTrans[m_parentTrans.Count - 1].position.x;
        if (nowFirstCareer == firstCareer)
        {
            // Example: the front card's x going from 0.20 to 0.25 gives +1. If another card became
            // the front, the previous direction is kept.
            if (nowFirstCareerX - firstCarrerX > 0)
            {
                m_dragDirectionMark = 1;
            }
            else if (nowFirstCareerX - firstCarrerX < 0)
            {
                m_dragDirectionMark = -1;
            }
        }

        // Re-sorts so the next frame and the snap see the new front card.
        m_parentTrans.Sort(SortTrans);
    }

    private void OnChangeCardPosition()
    {
        Vector3 nowPositiion = GetPosition(PelroTo.LayerUtils.UI);
        if (IsNowPositionEffective(nowPositiion))
        {
            float disVaryAngle = ComputeDisVaryAngle(nowPositiion);
            // Only a real change turns the ring. Moving the pointer right (x increasing) makes the
            // angle negative.
            if (disVaryAngle > 0)
            {
                disVaryAngle = nowPositiion.x - m_position.x > 0 ? -disVaryAngle : disVaryAngle;
                CircleCylinder(disVaryAngle);
            }
        }

        // The current sample becomes the previous one even when it was a miss, which stops
        // rotation until two hits in a row.
        ReSetPosition(nowPositiion);
    }

    private bool IsNowPositionEffective(Vector3 nowPositiion)
    {
        return nowPositiion != m_invalidPosition && m_position != m_invalidPosition;
    }

    private float ComputeDisVaryAngle(Vector3 nowPositiion)
    {
        float nowCircleAngle = 0;
        float formerCircleAngle = 0;
        // Treats each x offset from the ring centre as the sine of an angle on a radius of 2.
        // Offset 1.0 gives asin(0.5) = 30°, offset 0.6 gives about 17.46°, so the change is about
        // 12.54°. Because of Math.Abs, moving from -0.2 to 0.2 gives 0. Offsets beyond ±2 give
        // NaN, which fails the caller's > 0 test, so nothing turns.
        float nowXSplit = nowPositiion.x - m_cylinderVec.x;
        float formerXSplit = m_position.x - m_cylinderVec.x;
        nowCircleAngle = (float)(Math.Asin(Math.Abs(nowXSplit) / 2) * 180 / Math.PI);
        formerCircleAngle = (float)(Math.Asin(Math.Abs(formerXSplit) / 2) * 180 / Math.PI);
        return Math.Abs(nowCircleAngle - formerCircleAngle);
    }

    private void ReSetPosition(Vector3 nowPositiion)
    {
        m_position = nowPositiion;
        nowPositiion = m_invalidPosition;
    }

    private Vector3 GetPosition(int layer)
    {
        RaycastHit hit = new RaycastHit();
        Ray ray = new Ray();

        // Puts the ring on the UI layer before every raycast, so UI-layer queries can hit it.
        if (m_cylinder != null && m_cylinder.gameObject != null)
        {
            m_cylinder.gameObject.layer = PelroTo.LayerUtils.UI;
        }

        ray = ScreenPointToRay();
        // Rays reach 100 units and test only the requested layer. A miss, or the default ray used
        // when no camera is found, returns the sentinel.
        if (Physics.Raycast(ray, out hit, 100, PelroTo.LayerUtils.LayerToMask(layer)))
        {
            return hit.point;
        }

        return m_invalidPosition;
    }

    private Ray ScreenPointToRay()
    {
        // Looks the panel up by name on every call. After DestorySceneVFX renames it, this finds
        // nothing and returns a default Ray.
        GameObject panel = GameObject.Find("CreateCardPanel");
        Camera camera = null;
        if (panel != null)
        {
            camera = panel.transform.Find("Player3D/Camera").GetComponent<Camera>();
        }
        if (camera != null)
        {
            return camera.ScreenPointToRay(Input.mousePosition);
        }
        return new Ray();
    }

    private bool IsDragEndCircle()
    {
        // The snap runs only when no click rotation is pending; ClickCircle clears isDragEnd
        // itself.
        return isDragEnd && m_selectCareerTran == null;
    }

    private Transform GetEndCard()
    {
        // Walks from the front card backwards. Direction +1 picks the first card with x <= 0, -1
        // picks the first with x >= 0, and direction 0 finds nothing.
        for (int i = m_parentTrans.Count; i > 0; i--)
        {
            if (m_dragDirectionMark == 1)
            {
                if (m_parentTrans[i - 1].position.x <= 0)
                {
                    return m_parentTrans[i - 1];
                }
            }
            else if (m_dragDirectionMark == -1)
            {
                if (m_parentTrans[i - 1].position.x >= 0)
                {
                    return m_parentTrans[i - 1];
                }
            }
        }

        return null;
    }

    private void DragEndCircle()
    {
        float rudeAngle = 0;

        // The target is chosen once and kept for the whole snap, so the ring settles on one card
        // even as the sort order changes.
        if (dragEndCard == null)
        {
            dragEndCard = GetEndCard();
        }
        if (dragEndCard != null && m_careerLine.ContainsKey(dragEndCard.name))
        {
            CareerLine careerLine = m_careerLine[dragEndCard.name];
            float dragEndCardNowEulerY = dragEndCard.localEulerAngles.y;
            if (dragEndCardNowEulerY > -1 && dragEndCardNowEulerY <= m_scale)
            {
                // Distance to the card's rest angle. The snap keeps the drag direction unless the
                // target is card 1.
                rudeAngle = Math.Abs(careerLine.endLine - dragEndCardNowEulerY);

                m_circleDirection = m_dragDirectionMark;
                // Card 1 rests at 0, so its distance wraps. At y 350 the distance is 10 and the
                // direction +1; at y 8 it is 8 and the direction -1.
                if (dragEndCard.name == "1")
                {
                    rudeAngle = KnightSpecialAngles(dragEndCard);
                    m_circleDirection = KnightSpecialDirection(dragEndCard);
                }

                // Snaps in steps until 0.1 degrees or less remain, then stops.
                if (rudeAngle > m_minEnouhgAngle)
                {
                    ContinueDragEndCircle(rudeAngle);
                }
                else
                {
                    StopDragEndCircle();
                }
            }
        }
    }

    private float KnightSpecialAngles(Transform cardTrans)
    {
        Vector3 rudeEulerAngles = cardTrans.localEulerAngles;
        // Shortest distance from 0°: angles above 180 are measured back from 360.
        return rudeEulerAngles.y > 180 ? m_scale - cardTrans.localEulerAngles.y : cardTrans.localEulerAngles.y;
    }

    private int KnightSpecialDirection(Transform cardTrans)
    {
        // Below 180 the card has to turn back toward 0, so the direction is -1.
        return cardTrans.localEulerAngles.y < 180 ? -1 : 1;
    }

    private void ContinueDragEndCircle(float disAngles)
    {
        // Step is the smaller of the remaining angle and 10: a gap of 25 is closed in steps of 10,
        // 10 and 5.
        float rudeAngle = disAngles - m_automaticSpeed < 0 ? disAngles : m_automaticSpeed;
        if (m_cylinder != null && m_cylinder.transform != null)
        {
            // The ring turns opposite to the direction and the cards turn with it, the reverse of
            // the sign order in CircleCylinder.
            m_cylinder.transform.Rotate(0, -m_circleDirection * rudeAngle, 0);
            CircleCardParentTrans(m_circleDirection * rudeAngle);
        }
    }

    private void StopDragEndCircle()
    {
        // Ends the snap. If the pointer is still off the surface, the extra flag stops DragValid
        // from starting another snap.
        isDragEnd = false;
        if (dargUnvalid)
        {
            dragUnvalidAndDragEndStop = true;
        }
        m_clickCard = null;
        // Re-sorted so the last slot is the card that just settled; that card gets the highlight.
        m_parentTrans.Sort(SortTrans);
        PlayCardBindVFX(m_parentTrans[m_parentTrans.Count - 1]);
        dragEndCard = null;

        PlayCircleStopSound();
    }

    private void StartCircle()
    {
        CircleCylinder(m_startSpeed);
    }

    #endregion

    #region Data
    #region CardDataModel
    /// <summary>
    /// Ring parent found at Player3D/Point/Sphere; the six card slots are its children named 1 to
    /// 6.
    /// </summary>
    private Transform m_cylinder;
    private Transform m_1;
    private Transform m_2;
    private Transform m_3;
    private Transform m_4;
    private Transform m_5;
    private Transform m_6;
    /// <summary>
    /// Loaded card objects in load order. SetColor, LeaveElseCard and DestroyCard iterate it.
    /// </summary>
    private List<Transform> m_carrerTrans = new List<Transform>();
    /// <summary>
    /// The six slot transforms. Code reorders this list by world z and reads the last entry as the
    /// front card.
    /// </summary>
    private List<Transform> m_parentTrans = new List<Transform>();
    /// <summary>
    /// Root of the instantiated card panel; later lookups for the cameras and model point go
    /// through it.
    /// </summary>
    private Transform card;
    private Camera m_camera;
    /// <summary>
    /// Static, so the count is shared by every panel instance. It resets only when it reaches the
    /// number of card paths. If a load fails it stays short, the mask stays up and the cards stay
    /// unavailable.
    /// </summary>
    private static int m_nLoadedCardCount = 0;
    private List<string> m_cardPath = new List<string>();
    /// <summary>
    /// Per-index card scale; the card at index 2 keeps unit scale, the others get 1.1 in x and y.
    /// </summary>
    private Vector3[] m_cardScale = new Vector3[] { new Vector3(1.1f, 1.1f, 1f), new Vector3(1.1f, 1.1f, 1f), new Vector3(1f, 1f, 1f), new Vector3(1.1f, 1.1f, 1f), new Vector3(1.1f, 1.1f, 1f), new Vector3(1.1f, 1.1f, 1f) };
    /// <summary>
    /// Rest angle and leave vector per slot name, filled by FillLine.
    /// </summary>
    private Dictionary<string, CareerLine> m_careerLine = new Dictionary<string, CareerLine>();
    /// <summary>
    /// World position of the ring taken at init. ComputeDisVaryAngle measures x offsets from it.
    /// </summary>
    private Vector3 m_cylinderVec = Vector3.zero;
    private bool m_isPlayFirstVFX;
    #endregion

    #region ButtonDataModel

    /// <summary>
    /// Tick does nothing while this is false: until all cards load, while the closed-career message
    /// is up, and after ResUnLoad.
    /// </summary>
    private bool m_isCardAvailable = false;
    /// <summary>
    /// Brightness lost per unit of z, computed in CardInitialize.
    /// </summary>
    private float m_colorRatio;
    #endregion

    #region PanelDataModel
    public List<UserPlayerData> playerList;
    private NetMessageReg m_msgReg;
    private UISprite m_bg;
    /// <summary>
    /// Set to the latest instance by SetCreatePanel; other code can reach the panel through it.
    /// </summary>
    public static CreatePlayerPanel createPanelInstance;

    /// <summary>
    /// Set by ResUnLoad. Model loaders check it and unload results that arrive after teardown.
    /// </summary>
    private bool m_isCreatePanelDestory = false;
    private GameObject m_creatAndSelectBg;
    /// <summary>
    /// PanelDestroy closes the background camera only when this is true and the background exists.
    /// </summary>
    private bool m_shouldcreatAndSelectBgDestory;
    /// <summary>
    /// Background camera positions: centred while the cards are shown, shifted once a model is
    /// shown (see CardToModel).
    /// </summary>
    private Vector3 m_centerBgPos = new Vector3(13.7f, 8, 45.81f);
    private Vector3 m_modelBgPos = new Vector3(13.17f, 8, 45.81f);
    private Vector3 m_bgCameraAngles = new Vector3(15.1f, 179.45f, -0.012f);

    private Transform m_selectCard;

    private UISprite m_panelMask;
    private Transform m_describleBg;
    private UILabel m_describleLabel;
    private Transform m_describlePanel;
    private UILabel m_describleTitle;
    private UIPlayTween m_playTween;
    /// <summary>
    /// World point for the card-break effect when a card becomes a model.
    /// </summary>
    private Vector3 m_cardBlastPos = new Vector3(0f, 0.81f, -1.08f);
    private UISprite m_radarPic;
    /// <summary>
    /// Rest position of the model under m_point. The slide-in tween ends here.
    /// </summary>
    private Vector3 m_modelPos = new Vector3(-0.5f, -0.11f, -0.08f);
    
    /// <summary>
    /// Allows one career change per press while swiping over the model; OnDrag_End clears it on
    /// release.
    /// </summary>
    private bool m_isInChangeModelDrag;
    /// <summary>
    /// Which way the last career change went. BeganToAppearPos uses it to pick the side the model
    /// slides in from.
    /// </summary>
    private SelectCareerOrder m_selectCareerOrder;
    #endregion
    #endregion

    #region Event
    #region Button
    private UIImageButton m_backBut;
    private UIInput m_playerName;
    private UIButton m_playerRandmName;
    private UIButton m_selectPlayerButton;
    private UIButton m_createPlayerButton;
    private Transform m_lastBtn;
    private Transform m_nextBtn;
    private EventDelegate NameSubmit;
    /// <summary>
    /// Starts at the static default of 1 and is replaced with the random-name key count while the
    /// panel is open.
    /// </summary>
    private int m_nameConfNumCount = m_defaultNameConfNumCount;
    private static int m_defaultNameConfNumCount = 1;

    private void AddButtonEventListener()
    {
        if (m_playerRandmName != null)
        {
            // The random-name button is hidden; its listener is still attached below.
            m_playerRandmName.gameObject.SetActive(false);
        }

        // Listeners are attached only when these six components were found, so a missing one
        // leaves every button unbound.
        if (m_playerName != null && m_playerRandmName != null && m_selectPlayerButton != null && m_createPlayerButton != null && m_describleLabel != null && m_backBut != null)
        {
            UIEventListener.Get(this.m_playerRandmName.gameObject).onClick += OnClick_RandName;
            UIEventListener.Get(this.m_selectPlayerButton.gameObject).onClick += OnClick_GoSelecet;
            UIEventListener.Get(this.m_createPlayerButton.gameObject).onClick += OnClick_CreatePlayer;
            UIEventListener.Get(this.m_backBut.gameObject).onClick += OnClick_BackToSelect;
            UIEventListener.Get(this.m_nextBtn.gameObject).onClick += OnClick_NextCareer;
            UIEventListener.Get(this.m_lastBtn.gameObject).onClick += OnClick_LastCareer;
            NameSubmit = new EventDelegate(OnNameSubmit);
            m_playerName.onSubmit.Add(NameSubmit);
        }
    }

    private void InitializeBtnData()
    {
        // Counts the random-name keys so GetName can pick within them; UninitializeBtnData
        // restores the default.
        m_nameConfNumCount = RndName.GetKeys(false, null).Count;
    }

    private void UninitializeBtnData()
    {
        m_nameConfNumCount = m_defaultNameConfNumCount;
    }

    private void OnNameSubmit()
    {
    }

    private void On_ChangeMap(BaseMessage msg)
    {
        // Arrives after the enter-game request. The target map is stored, login data is set up,
        // the chosen class is saved and the first map load is flagged.
        Any_ChangeMap rude_msg = msg as Any_ChangeMap;
        if (rude_msg != null)
        {
            Mapsetting mapSetting = Mapsetting.Get((int)rude_msg.m_mapId);
            if (mapSetting != null)
            {
                m_enterMapInfo = mapSetting;               
            }
            PanelLogicManager.Instance.EnterToLoginInitData();
            PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_Class, m_selectCareer);
            SceneLoadingState.SetfirstTimeToMap(true, 0, (int)rude_msg.m_mapId, 1);
        }
        // The panel is torn down even when the message is not an Any_ChangeMap.
        PanelDestroy();
    }

    private Mapsetting m_enterMapInfo;
    public Mapsetting enterMapInfo
    {
        get { return m_enterMapInfo; }
        set { m_enterMapInfo = value; }
    }


    private void OnClick_RandName(GameObject go)
    {
        BuildName();
    }

    private void BuildName()
    {
    }

    private RndName GetName()
    {
        // The int overload of Random.Range excludes its upper bound, so with N keys the ids drawn
        // are 1 to N-1; with the default of 1 the result is 1.
        int randNumber = UnityEngine.Random.Range(1, m_nameConfNumCount);
        return RndName.Get(randNumber);
    }

    private void OnClick_BackToSelect(GameObject go)
    {
        // ResUnLoad runs before teardown so that models still loading are unloaded when they
        // arrive.
        PanelTool.UN_MaskPanel();
        ResUnLoad();
        seletPlayer_state = true;
        PanelDestroy();
    }

    private void OnClick_LastCareer(GameObject go)
    {
        ChooseLastCareer();
    }

    private void OnClick_NextCareer(GameObject go)
    {
        ChooseNextCareer();
    }

    /// <summary>
    /// The order flag tells BeganToAppearPos which side the new model slides in from. Classes that
    /// are not open are passed over, as a card click refuses them.
    /// </summary>
    private void ChooseLastCareer()
    {
        // Stepping at most Career.Count times means the loop ends even when no class is open; the
        // last candidate is then loaded anyway.
        m_selectCareerOrder = SelectCareerOrder.Last;
        int career = LastCarerr((Career)m_selectCareer);
        for (int i = 0; i < (int)Career.Count && !IsCareerOpen(career); i++)
        {
            career = LastCarerr((Career)career);
        }
        ChooseCareer(career);
    }

    private void ChooseNextCareer()
    {
        m_selectCareerOrder = SelectCareerOrder.Next;
        int career = NextCarerr((Career)m_selectCareer);
        for (int i = 0; i < (int)Career.Count && !IsCareerOpen(career); i++)
        {
            career = NextCarerr((Career)career);
        }
        ChooseCareer(career);
    }

    private static bool IsCareerOpen(int career)
    {
        PlayerDesc playerDesc = PlayerDesc.Get(career);
        // A missing row counts as closed; only player_switch equal to 1 opens a career.
        return playerDesc != null && playerDesc.player_switch == 1;
    }

    private void OnClick_GoSelecet(GameObject go)
    {
        // Pending UI loads are cancelled before teardown. createPlayer_state makes OnPreDestroy
        // skip a second PanelDestroy.
        PanelTool.UN_MaskPanel();
        ResUnLoad();
        ResourcesManager.sharedInstance.DisposeAction(ResourcesManager.ASYNCLOADCHANNEL_UI);
        createPlayer_state = true;
        PanelDestroy();
    }

    private void OnClick_CreatePlayer(GameObject go)
    {
        // Pending UI loads are cancelled before the name is checked. The request is sent only for
        // a name that passes every check.
        ResourcesManager.sharedInstance.DisposeAction(ResourcesManager.ASYNCLOADCHANNEL_UI);
        string newName = null;
        if (CheckPlayerName(m_playerName.value, out newName))
        {
            SendCreatePlayerMessage(newName);
        }
    }


    /// <summary>
    /// 简单验证名字是否合法
    /// </summary>
    public static bool IsNameLegal(string str)
    {
        // Returns true for every input, so CheckPlayerName's illegal-name message does not appear.
        return true;
    }

    /// <summary>
    /// 验证玩家名
    /// </summary>
    /// <param name="name">玩家名</param>
    /// <param name="newName">合法的玩家名</param>
    public static bool CheckPlayerName(string name, out string newName)
    {
        // On failure newName stays the untrimmed input. Checks run in order: empty, too long, too
        // short, illegal, filtered words. The first failure shows its message and the rest are
        // skipped.
        newName = name;
        bool result = false;
        if (!string.IsNullOrEmpty(name))
        {
            // Length is counted by Common.StringUtils.ByteLength on the trimmed text. A name of
            // only spaces passes the empty check and then reaches the minimum-length check.
            string rude = name.Trim();
            int nameLength = Common.StringUtils.ByteLength(rude);
            int nameMaxLength = RoleDefine.nameMaxNum;
            if (nameLength > nameMaxLength)
            {
                ButtonInformation buttonInfo = new ButtonInformation();
                buttonInfo.buttonName = TextManager.Instance.GetTextConfirm();
                buttonInfo.buttonFunc = null;
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.CMSG_TOOLONG_NAME), nameMaxLength), buttonInfo);
            }
            else if (nameLength < RoleDefine.nameMinNum)
            {
                ButtonInformation buttonInfo = new ButtonInformation();
                buttonInfo.buttonName = TextManager.Instance.GetTextConfirm();
                buttonInfo.buttonFunc = null;
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.CTXT_PLAYERNAMENULLERR), buttonInfo);
            }
            else if (!IsNameLegal(name))
            {
                ButtonInformation buttonInfo = new ButtonInformation();
                buttonInfo.buttonName = TextManager.Instance.GetTextConfirm();
                buttonInfo.buttonFunc = null;
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.CTXT_PLAYERNAMEERR), buttonInfo);
            }
            else
            {
                // The word filter's output is compared with the input; any replacement means a
                // blocked word and the name is rejected.
                string filterName = WordFilter.ReplaceKeyWords(rude, TFilterType.TFT_SHOW);
                if (string.Compare(filterName, rude) != 0)
                {
                    ButtonInformation buttonInfo = new ButtonInformation();
                    buttonInfo.buttonName = TextManager.Instance.GetTextConfirm();
                    buttonInfo.buttonFunc = null;
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.CTXT_SENSITIVEWORD), buttonInfo);
                }
                else
                {

                    // Masks the panel while the server answers. A failed result removes the mask
                    // in OnPS2U_CreatePlayerResult.
                    PanelTool.Mask_Panel(30f, true);
                    newName = rude;
                    result = true;
                }
            }
        }
        else
        {
            ButtonInformation buttonInfo = new ButtonInformation();
            buttonInfo.buttonName = TextManager.Instance.GetTextConfirm();
            buttonInfo.buttonFunc = null;
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.CTXT_PLAYERNAMENULLERR), buttonInfo);
        }
        return result;
    }

    private void SendCreatePlayerMessage(string filterName)
    {
        U2GS_RequestCreatePlayer createPlayerMsg = new U2GS_RequestCreatePlayer();
        createPlayerMsg.m_name = filterName;
        // Camp is fixed at 1 and the career is sent as a signed byte.
        createPlayerMsg.m_camp = 1;
        createPlayerMsg.m_career = (sbyte)m_selectCareer;
        Networker.Instance.SendMessage(createPlayerMsg);
    }

    private void OnPS2U_CreatePlayerResult(BaseMessage msg)
    {
        GS2U_CreatePlayerResult rude_msg = msg as GS2U_CreatePlayerResult;
        if (rude_msg != null)
        {
            ulong roleId = rude_msg.m_roleID;
            // A non-zero role id means success. The role is recorded, entry into the game is
            // requested, panel resources are flagged for release, and the platform layer gets the
            // new role's name, id and career.
            if (roleId != 0)
            {
                PanelTool.WriteRecordRoleID(roleId);
                SendEnterGameMessage(roleId);
                ResUnLoad();
                LPersistentData.lpRoleId = roleId;
                SkillComponent.autoDefaultSkillRoleId = roleId;
                GameSettingData.InitBaseSubmitServerInfo(LoginLogic.Instance.loginInfo.selectedLSInfo.serverid, LoginLogic.Instance.loginInfo.selectedLSInfo.name);
                PlatformInterface.SetGameGoldBalance(0);
                PlatformInterface.SetRoleInfo(m_playerName.value, roleId.ToString(), m_selectCareer.ToString(), 0, 0, 0);
                PlatformInterface.DealMessage(PLATFORM_DEAL_TYPE.PDT_LEVEL_CHANGE, "#1");
                PlatformInterface.DealMessage(PLATFORM_DEAL_TYPE.PDT_TOTAL_CREATEROLE, m_playerName.value);
            }
            else
            {
                PanelTool.UN_MaskPanel();
                ButtonInformation buttonInfo = new ButtonInformation();
                buttonInfo.buttonName = TextManager.Instance.GetTextConfirm();
                buttonInfo.buttonFunc = null;
                // A non-zero error code shows its table text; a code with no table entry shows
                // nothing, though the mask is already gone.
                if (rude_msg.m_errorCode != 0)
                {
                    ErrorDesc.Desc errorDesc = ErrorDesc.GetErrorCodeDesc((ErrorCode)rude_msg.m_errorCode);
                    if (errorDesc != null)
                    {
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, ErrorDesc.GetErrorCodeDesc((ErrorCode)rude_msg.m_errorCode).text, buttonInfo);
                    }
                }
                else
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.CSTR_CREATEROLE_FAIL), buttonInfo);
                }
            }
        }
    }

    private void SendEnterGameMessage(ulong roleID)
    {
        LoginLogic.Instance.SendEnterGameMessage(roleID);
    }

    #endregion

    #region Card
    public void CardInitialize()
    {
        m_isCardAvailable = false;

        // Masks input until LoadCardRes has loaded every card.
        PanelTool.Mask_Panel(60, true);
        FindCardComponent();
        ProcessComponent();
        CreateCard();
        AddCardEventListener();
        FillLine();

        // Computed after CreateCard, so the SetColor calls made while loading use the previous
        // ratio; on a new panel that is 0, giving full brightness. Tick recolours the cards every
        // frame afterwards.
        m_colorRatio = (m_maxColorNum - m_minColorNum) / (m_maxPositionZ - m_minPositionZ);
    }

    private void FindCardComponent()
    {
        // Needs the object Load3DCard instantiated and named CreateCardPanel; the camera and ring
        // are found under it.
        card = GameObject.Find("CreateCardPanel").transform;
        m_camera = card.Find("Player3D/Camera").GetComponent<Camera>();
        Transform point = card.Find("Player3D");
        if (point != null)
        {
            m_cylinder = point.Find("Point/Sphere");
        }
        if (m_cylinder != null)
        {
            // The six slots are found by name under the ring. ProcessComponent continues only when
            // all six exist.
            m_cylinderVec = m_cylinder.transform.position;
            m_1 = m_cylinder.Find("1");
            m_2 = m_cylinder.Find("2");
            m_3 = m_cylinder.Find("3");
            m_4 = m_cylinder.Find("4");
            m_5 = m_cylinder.Find("5");
            m_6 = m_cylinder.Find("6");
        }
    }

    private void ProcessComponent()
    {
        if (m_1 != null && m_2 != null && m_3 != null && m_4 != null && m_5 != null && m_6 != null)
        {
            AddParentTrans();
            AddcardPath();
        }
    }

    private void AddParentTrans()
    {
        // Slot order 1 to 6 matches the path order in AddcardPath, so card i is loaded into slot
        // i.
        this.m_parentTrans.Add(m_1);
        this.m_parentTrans.Add(m_2);
        this.m_parentTrans.Add(m_3);
        this.m_parentTrans.Add(m_4);
        this.m_parentTrans.Add(m_5);
        this.m_parentTrans.Add(m_6);

        // Cleared first so repeated setup does not duplicate entries. Slots without a MeshRenderer
        // get no depth-sort entry.
        m_cardMeshList.Clear();
        for (int i = 0; i < m_parentTrans.Count; i++)
        {
            MeshRenderer pMesh = m_parentTrans[i].GetComponentInChildren<MeshRenderer>();
            if (pMesh != null)
            {
                CardMeshHolder m = new CardMeshHolder();
                m.mesh = pMesh;
                m.z = 0;
                m_cardMeshList.Add(m);
            }
        }        
    }

    private void AddcardPath()
    {
        // One model path per slot, in slot order.
        this.m_cardPath.Add("landing_qskp01");
        this.m_cardPath.Add("landing_mfskp01");
        this.m_cardPath.Add("landing_ckkp01");
        this.m_cardPath.Add("landing_xllkp01");
        this.m_cardPath.Add("landing_kp05");
        this.m_cardPath.Add("landing_kp06");
    }

    private void AddCardEventListener()
    {
    }

    private void FillLine()
    {
        // Rest angles are 60 degrees apart and fall in slot order: slot 1 at 0, then 300, 240,
        // 180, 120 and 60. Every slot shares the same leave vector; LeaveElseCard flips its sign
        // by side.
        CareerLine knight = new CareerLine();
        knight.leaveVec = new Vector3(-15, 0, 0);
        knight.endLine = 0;
        m_careerLine.Add("1", knight);

        CareerLine soulReaper = new CareerLine();
        soulReaper.leaveVec = new Vector3(-15, 0, 0);
        soulReaper.endLine = 300;
        m_careerLine.Add("2", soulReaper);

        CareerLine magician = new CareerLine();
        magician.leaveVec = new Vector3(-15, 0, 0);
        magician.endLine = 240;
        m_careerLine.Add("3", magician);

        CareerLine salor = new CareerLine();
        salor.leaveVec = new Vector3(-15, 0, 0);
        salor.endLine = 180;
        m_careerLine.Add("4", salor);

        CareerLine madman = new CareerLine();
        madman.leaveVec = new Vector3(-15, 0, 0);
        madman.endLine = 120;
        m_careerLine.Add("5", madman);

        CareerLine mechanic = new CareerLine();
        mechanic.leaveVec = new Vector3(-15, 0, 0);
        mechanic.endLine = 60;
        m_careerLine.Add("6", mechanic);
    }

    public void CreateCard()
    {
        // Loads one card per path; nothing is loaded when slots or paths are missing.
        if (m_parentTrans.Count > 0 && m_cardPath.Count > 0)
        {
            for (int i = 0; i < m_cardPath.Count; i++)
            {
                LoadCardRes(i);
            }
        }
    }

    private void LoadCardRes(int cardIndex)
    {

        // Cards load synchronously, one per call.
        ResHolder resHolder = GameAssetsLoader.LoadModelFromFile(EquipTool.ResetLoginModelPath(m_cardPath[cardIndex]));
        if (resHolder)
        {
            InitializeSingleCard(resHolder.go, cardIndex);
            AddSingleCardComponent(resHolder.go);
            m_carrerTrans.Add(resHolder.go.transform);
            SetColor();

            // When the last card arrives the mask is removed, the shared counter resets and Tick
            // starts running.
            m_nLoadedCardCount++;
            if (m_nLoadedCardCount == m_cardPath.Count)
            {
                PanelTool.UN_MaskPanel();
                m_nLoadedCardCount = 0;
                m_isCardAvailable = true;
            }
        }
    }

    private void DestroyCard()
    {
        if (m_carrerTrans != null)
        {
            for (int i = 0; i < m_carrerTrans.Count; i++)
            {
                if (m_carrerTrans[i] != null)
                {
                    Transform cardTrans = m_carrerTrans[i];
                    GameAssetsLoader.Unload(ref cardTrans);
                }
            }
            m_carrerTrans.Clear();
        }
    }

    private void InitializeSingleCard(GameObject cardObject, int cardIndex)
    {
        if (m_parentTrans.Count >= cardIndex){
            // The card is parented under its slot and takes the slot's name. m_careerLine lookups
            // and the career parse in OnClick_Type read that name.
            cardObject.transform.parent= m_parentTrans[cardIndex];
        }
        cardObject.name = cardObject.transform.parent.name;
        if (cardIndex >= 0 && cardIndex < m_cardScale.Length)
        {
            cardObject.transform.localScale = m_cardScale[cardIndex];
        }
        // Zeroed local position and angles put the card exactly on its slot.
        cardObject.transform.localPosition = Vector3.zero;
        cardObject.transform.localEulerAngles = Vector3.zero;
    }

    private void AddSingleCardComponent(GameObject cardObject)
    {
        // The collider lets the Default-layer raycasts in PressIsDrag hit the card. The tween is
        // in group 2, which LeaveElseCard and PlaySelectCardTween look for.
        BoxCollider collider = cardObject.AddComponent<BoxCollider>();
        TweenPosition tweenPos = cardObject.AddComponent<TweenPosition>();
        if (collider != null && tweenPos != null)
        {
            collider.size = new Vector3(1, 2.1f, collider.size.z);
            Vector3 lastCenter = collider.center;
            collider.center = new Vector3(0, lastCenter.y, lastCenter.z);
            tweenPos.tweenGroup = 2;
            tweenPos.duration = 1f;
        }
    }

    /// <summary>
    /// 更新职业选择数据
    /// </summary>
    public void Tick()
    {
        // Returns until every card has loaded and whenever cards are frozen.
        if (!m_isCardAvailable)
        {
            return;
        }
        // The first frame after loading highlights card 1 once, unless the player has already
        // interacted.
        if (isStartCirlce && !m_isPlayFirstVFX)
        {
            PlayCardBindVFX(m_1);
            m_isPlayFirstVFX = true;
        }
        // A new press or a resumed drag turns the ring while the pointer stays on the surface.
        if (IsFirstPressDragCircle() || DragUnvalidChangeToValid())
        {
            if (DragValid())
            {
                dragEndCard = null;
                DragCircle();
            }
        }

        if (IsDragEndCircle())
        {
            DragEndCircle();
        }

        // A pending click rotation replaces any drag-end snap.
        if (IsClickCircle())
        {
            isDragEnd = false;
            ClickCircle();
        }

        if (!m_isCardPanelDestory)
        {
            SetColor();
        }

        // Records each card's depth in camera space, whose forward direction is -z, so farther
        // cards have more negative values.
        for (int i = 0; i < m_cardMeshList.Count; i++)
        {
            MeshRenderer qMesh = m_cardMeshList[i].mesh;
            MeshRenderer qMeshParent = qMesh.GetComponentInChildren<MeshRenderer>();
            if (qMeshParent != null)
            {
                Vector3 vv = m_camera.worldToCameraMatrix.MultiplyPoint(qMeshParent.transform.position);
                m_cardMeshList[i].z = vv.z;
            }
        }

        // Ascending depth puts the farthest card first. It gets render queue 3000, and each nearer
        // card draws one queue later, on top.
        m_cardMeshList.Sort((a, b) =>
        {
            return a.z.CompareTo(b.z);
        });
        for (int i = 0; i < m_cardMeshList.Count; i++)
        {
            MeshRenderer nMesh = m_cardMeshList[i].mesh;
            if (nMesh != null && nMesh.material)
            {
                nMesh.material.renderQueue = 3000 + i;
            }
        }
    }

    private void CircleCardParentTrans(float circleAngle)
    {
        for (int i = 0; i < m_parentTrans.Count; i++)
        {
            // The opposite turn on each slot keeps the cards' world facing fixed while the ring
            // carries them around. That is why a card's local y follows its place on the ring.
            m_parentTrans[i].Rotate(0, circleAngle, 0);
        }
    }

    private void PlayCardBindVFX(Transform bindTrans)
    {
        if (bindTrans != null)
        {
            // The same container the model effects use; binding here moves it onto the card. The
            // highlight uses the Default layer that the card camera renders.
            if (vfxCont == null)
            {
                vfxCont = new BindVFXContainer();
            }
            vfxCont.Bind(bindTrans);
            vfxCont.Play(EquipTool.ResetLoginVFXPath(m_cardSelectPath), true, null, null, LayerMask.NameToLayer("Default"));
        }
    }

    private void CircleCylinder(float distance)
    {
        if (m_cylinder != null && m_cylinder.transform != null)
        {
            // Positive distance turns the ring positively and each card negatively.
            m_cylinder.transform.Rotate(0, distance, 0);
            CircleCardParentTrans(-distance);
        }
    }

    private void SetColor()
    {
        for (int i = 0; i < m_carrerTrans.Count; i++)
        {
            Transform obj = m_carrerTrans[i];
            if (obj != null)
            {
                // Brightness falls with depth: z 3.73 gives 1.0, z 5.73 gives (255 - 92.5)/255 ≈
                // 0.64, z 7.73 gives about 0.27. The tint applied is half of that.
                float cc = (m_maxColorNum - m_colorRatio * (obj.position.z - m_minPositionZ)) / m_maxColorNum;
                Color color = new Color(cc, cc, cc);

                obj.renderer.material.SetColor("_TintColor", color * 0.5f);
            }
        }
    }

    private void PlayCircleStopSound()
    {
        CreatePlayerAnimEvent.CardStop();
    }
    #endregion
    #endregion


    #region View
    protected override void OnStart()
    {
        // InitCreatePanel also calls InstantiateBg, so the background is set up twice on start.
        base.OnStart();
        InitCreatePanel();
        InstantiateBg();
    }

    public void InitCreatePanel()
    {
        // The card panel is instantiated first; CardInitialize and FindPanelComponent look it up
        // by name.
        Load3DCard();
        CardInitialize();
        // m_point comes from the card panel here, and the layer call below needs it.
        FindPanelComponent();
        SetCreatePanel();
        AddPanelEventListener();
        RegisterMessage();
        InstantiateBg();
        InitializeBtnData();
        Common.UnityUtils.SetLayerRecursively(m_point.transform, LayerMask.NameToLayer("UIRole"));
        // The 3D camera is forced closed while this panel owns the view.
        UIManager.Instance.ForceCloseCamera(CameraType.ThreeD);
        FillString();
    }

    private void FillString()
    {
        // Fills the fixed description heading and the five radar labels from the text table.
        m_describleTitle.transform.parent.Find("Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.CreatePlayer_Title_2);
        m_radarPic.transform.Find("WordDesc/1").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.CreatePlayer_Title_5);
        m_radarPic.transform.Find("WordDesc/2").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.CreatePlayer_Title_4);
        m_radarPic.transform.Find("WordDesc/3").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.CreatePlayer_Title_1);
        m_radarPic.transform.Find("WordDesc/4").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.CreatePlayer_Title_6);
        m_radarPic.transform.Find("WordDesc/5").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.CreatePlayer_Title_3);
    }

    private void AddPanelEventListener()
    {
        AddButtonEventListener();
        AddModelEventListener();
    }


    protected void PanelDestroy()
    {
        // Teardown order: unmask, stop network handlers, drop the model and its effects, unload
        // cards, destroy the card panel, reset the name count.
        PanelTool.UN_MaskPanel();
        DestoryMsg();
        ClearPreviousCareerModelAndState();
        DestroyCard();
        DestorySceneVFX();
        UninitializeBtnData();
        if (m_shouldcreatAndSelectBgDestory && m_creatAndSelectBg != null)
        {
            PanelTool.CloseCreatAndSelectBgCamera(m_creatAndSelectBg);
        }
    }

    protected override void OnPreDestroy()
    {
        // Skipped after the select-player button, which already ran PanelDestroy.
        if (!createPlayer_state)
        {
            this.PanelDestroy();
        }

    }

    private void StopSound()
    {
        // Stops every sound on the UI root's SFXPlayer, including sounds other panels started.
        SFXPlayer sfxPlayer = UIManager.Instance.root.GetComponent<SFXPlayer>();
        if (sfxPlayer != null)
        {
            sfxPlayer.StopAll();
        }
    }
    private void ResUnLoad()
    {
        // Only sets flags. Tick stops, and model loaders unload anything that arrives afterwards.
        m_isCardAvailable = false;
        m_isCreatePanelDestory = true;
    }

    private void UnloadModel()
    {
        // m_model is dropped first, since it aliases one of the two models unloaded below.
        m_model = null;
        if (m_morphModel != null)
        {
            Transform morphTrans = m_morphModel.transform;
            GameAssetsLoader.Unload(ref morphTrans);
            m_morphModel = null;
        }

        if (m_highModel != null)
        {
            Transform t = m_highModel.transform;
            // The slide-in tween is removed and bound effects stopped before weapons and the model
            // are unloaded. Weapon unloading reads m_selectCareer, so it must still name the
            // outgoing career.
            UnityEngine.Object.Destroy( t.GetComponent<TweenPosition>() );
            DestoryBindVFX();
            EquipTool.UnloadWeapon(t, EquipmentDefine.EquipmentType.Weapon, (Career)m_selectCareer);
            EquipTool.UnloadWeapon(t, EquipmentDefine.EquipmentType.Offhand, (Career)m_selectCareer);
            GameAssetsLoader.Unload(ref t);
            m_highModel = null;
        }
    }

    private void Load3DCard()
    {
        // Loaded synchronously from the login UI path. The instance is named so the rest of the
        // class can find it.
        UnityEngine.Object card = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(EquipTool.MakeLoginPanelPath("CreateCardPanel"), null);
        if (card != null)
        {
            GameObject cardPanel = UnityEngine.Object.Instantiate(card) as GameObject;
            cardPanel.name = "CreateCardPanel";
            cardPanel.transform.localPosition = new Vector3(0, 0, 0);
            cardPanel.transform.localScale = new Vector3(1f, 1f, 1);
        }
    }

    private void FindPanelComponent()
    {
        // One UIPlayTween is added here and reused for the info, icon and description tweens by
        // changing its target and group.
        m_playTween = this.gameObject.AddComponent<UIPlayTween>();
        this.m_playerName = this.gameObject.transform.Find("Bottom/Options/Player_Name").transform.FindChild("Input").GetComponent<UIInput>();
        this.m_playerRandmName = this.gameObject.transform.Find("Bottom/Options/Player_Name").transform.FindChild("Random_Name").GetComponent<UIButton>();
        this.m_selectPlayerButton = this.gameObject.transform.Find("Bottom/Options").transform.FindChild("Select_Player").GetComponent<UIButton>();
        this.m_createPlayerButton = this.gameObject.transform.Find("Bottom/Options").transform.FindChild("Create_Player").GetComponent<UIButton>();
        this.m_nextBtn = transform.Find("Left/NextButton");
        this.m_lastBtn = transform.Find("Right/LastButton");
        this.m_panelMask = gameObject.transform.Find("Anchor/Offset/Mask").GetComponent<UISprite>();
        this.m_bg = transform.Find("Anchor/Offset/BG").GetComponent<UISprite>();
        this.m_backBut = transform.Find("BottomLeft/Back_Button").GetComponent<UIImageButton>();
        this.m_drag = this.gameObject.transform.Find("Anchor/Offset/Show_Player").FindChild("Model").gameObject;
        this.m_point = card.Find("Player3D/ModelPoint").gameObject;
        this.m_describlePanel = gameObject.transform.Find("Anchor/Offset/Profession_Introduction/Panel");
        this.m_describleLabel = this.m_describlePanel.Find("Describle/Career_Describle").GetComponent<UILabel>();
        this.m_describleTitle = this.m_describlePanel.Find("Title/TitleValue").GetComponent<UILabel>();
        this.m_describleBg = this.gameObject.transform.Find("Anchor/Offset/Profession_Introduction/BG");
        this.m_radarPic = m_describlePanel.Find("Radar/RadarPic").GetComponent<UISprite>();
    }

    private void SetCreatePanel()
    {
        createPanelInstance = this;
    }

    private void RegisterMessage()
    {
        // Handlers stay active until DestoryMsg disposes the registration.
        m_msgReg = new NetMessageReg(
            NetMessageReg.MakePair(MessageType.GS2U_CREATE_PLAYER_RESULT, this.OnPS2U_CreatePlayerResult)
            , NetMessageReg.MakePair(MessageType.ANY_CHANGEMAP, this.On_ChangeMap)
            );
    }

    /// <summary>
    /// 初始化界面背景
    /// </summary>
    private void InstantiateBg()
    {
        // Loads the shared background and centres its camera, then stretches the 2D backgrounds to
        // the screen.
        LoadPanelBg();
        PanelTool.FitBackgroud(m_bg);
        FitPlayerInfoBg();
    }

    private void LoadPanelBg()
    {
        // Gets the shared create/select background and moves its camera to the centred position.
        m_creatAndSelectBg = PanelTool.FindCreatAndSelectBg(true);
        SetBgPos(m_centerBgPos);
    }

    private void SetBgPos(Vector3 pos)
    {
        if (m_creatAndSelectBg != null)
        {
            // Only the BgCamera child is moved; the fixed angles and unit scale are reapplied each
            // time.
            Transform bgCameratransform = m_creatAndSelectBg.transform.Find("BgCamera");
            bgCameratransform.localPosition = pos;
            bgCameratransform.localEulerAngles = m_bgCameraAngles;
            bgCameratransform.localScale = Vector3.one;
        }
    }

    private void FitPlayerInfoBg()
    {
        UISprite bg = gameObject.transform.Find("Anchor/Offset/Show_Player/PlayerInfoBg").GetComponent<UISprite>();
        float fScale = CommonHelper.UIHelps.activeScale;
        // Width follows the screen times the active UI scale; for example 1920 px at scale 0.5
        // gives 960.
        bg.width = (int)(Screen.width * fScale);
    }

    private void DestoryMsg()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    public void AsyncLoadEffect(string resourcesPath)
    {
        // An empty path or "0" is skipped.
        if (!string.IsNullOrEmpty(resourcesPath) && resourcesPath != "0")
        {
            VFXManager.Instance.AsyncRequireLoad<VFXffect>(resourcesPath, (VFXffect sfx) => 
            {
                if (sfx != null)
                {
                    // Nothing keeps the loaded effect: the callback finishes it at once and
                    // detaches it from its parent.
                    sfx.Finish (true);

                    if (sfx.transform)
                        sfx.transform.parent = null;
                }
            }, true, AssetLoadOption.InstantiatePrefab);
        }
    }

    public void AsyncLoadModel(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        // The loaded instance is unloaded as soon as it arrives.
        GameAssetsLoader.LoadModelFromFileAsync(path,
            (resholder) =>
            {
                if (resholder)
                {
                    Transform modelTrans = resholder.go.transform;
                    GameAssetsLoader.Unload(ref modelTrans);
                }
            }, AssetLoadOption.InstantiatePrefab);
    }

    private void TransCardToModel()
    {
        // Called once the selected card's tween finishes. The delegate is removed first so it runs
        // a single time.
        PanelTool.UN_MaskPanel();
        m_clickMark = false;
        RemoveLoadModelDelegate();
        PlayCardBlastVFX();
        Hidden3DCamera();
        AddEventListenerToModelShow();
    }

    private void ShowCareerRelated()
    {
        // The sound transform is chosen before the description and introduce sound, so later clips
        // play on the new career's object.
        ChooseSoundPlayTrans();
        ShowCareerDesc();
        PlayIntroduceSound();
    }

    private void AddEventListenerToModelShow()
    {
        // While the model is shown, a horizontal drag on the panel changes career. Releasing the
        // press allows the next change.
        UIEventListener.Get(this.gameObject).onDrag += OnDrag_Career;
        UIEventListener.Get(this.gameObject).onPress += OnDrag_End;
    }

    public void CardToModel()
    {
        // Handles the card-to-model handover, then loads and shows the career model, then reveals
        // the description background and moves the background camera to the model position.
        TransCardToModel();
        ShowCareerModelRelated();

        SetBGVisual();
        SetBgPos(m_modelBgPos);
    }

    private void SetBGVisual()
    {
        m_describleBg.gameObject.SetActive(true);
    }

    private void PlayIntroduceSound()
    {
        // Plays the career's introduce voice through EventSound.
        EventSound.Play(EventSound.TEvent.Introduce, m_selectCareer, true);
    }

    private void RemoveLoadModelDelegate()
    {
        // Reads the first UIPlayTween on the card root's first child, where PlaySelectCardTween
        // added the one carrying this delegate.
        UIPlayTween playTween = card.GetChild(0).gameObject.GetComponent<UIPlayTween>();
        EventDelegate.Remove(playTween.onFinished, CardToModel);
    }

    private void PlayCardBlastVFX()
    {
        // Plays the break effect at the fixed blast point on the UIRole layer and raises the
        // card-break event.
        VFXManager.Instance.PlayAt(m_cardDisappearPath, m_cardBlastPos, LayerMask.NameToLayer("UIRole"), null, 1f, false, true);
        CreatePlayerAnimEvent.CardBreak();
    }

    private void ShowPlayerInfoBg()
    {
        // Hides the card camera, removes the chosen card and tweens in the player info background.
        Hidden3DCamera();
        SelectCardDisapper();
        PlayPlayerInfoTween();
    }

    private void Hidden3DCamera()
    {
        GameObject cardCamera = card.Find("Player3D/Camera").gameObject;
        if (cardCamera != null)
        {
            cardCamera.SetActive(false);
        }
    }

    private void SelectCardDisapper()
    {
        // Deactivating first hides the card this frame; Destroy is deferred until the end of the
        // frame.
        m_selectCard.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(m_selectCard.gameObject);
    }

    private void PlayPlayerInfoTween()
    {
        m_playTween.tweenTarget = gameObject.transform.Find("Anchor/Offset/Show_Player/PlayerInfoBg").gameObject;
        // Group 4 selects the info background tweens on the target.
        m_playTween.tweenGroup = 4;
        m_playTween.Play(true);
    }

    private void ShowRoleIcon()
    {
        UISprite roleIcon = gameObject.transform.Find("Anchor/Offset/Show_Player/RoleIcon").GetComponent<UISprite>();
        // Sprite name is PlayHeadShow followed by the career number, e.g. PlayHeadShow3.
        roleIcon.spriteName = "PlayHeadShow" + m_selectCareer;
        PlayRoleIconTween(roleIcon.gameObject);
    }

    private void PlayRoleIconTween(GameObject icon)
    {
        m_playTween.tweenTarget = icon;
        m_playTween.tweenGroup = 5;
        // The icon is enabled if disabled and its tween restarts from the beginning.
        m_playTween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
        m_playTween.resetOnPlay = true;
        m_playTween.Play(true);
    }

    private void ShowCareerDesc()
    {
        // Buttons first, then the panel text, then the fade-in tween.
        ShowElseButton();
        IntializeDescriblePanel();
        PlayDescriblePanelTween();
    }

    private void IntializeDescriblePanel()
    {
        // The panel starts at alpha 0 so the group 6 tween can fade it in, while title and text
        // stay fully opaque.
        m_describlePanel.GetComponent<UIWidget>().alpha = 0;
        m_describleTitle.alpha = 1;
        m_describleLabel.alpha = 1;
        PlayerDesc desc = PlayerDesc.Get(m_selectCareer);
        if (desc != null)
        {
            m_describleLabel.text = string.Format(TextManager.GetText_S(TextDef.CreatePlayer_Prompt_2), desc.jobdesc);
            m_describleTitle.text = desc.jobname;
            // Radar sprite name is m_radarNamePathStr with the career number filled in.
            m_radarPic.spriteName = string.Format(m_radarNamePathStr, m_selectCareer);
        }
    }

    private void PlayDescriblePanelTween()
    {
        m_playTween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
        m_playTween.tweenTarget = m_describlePanel.gameObject;
        m_playTween.tweenGroup = 6;
        m_playTween.resetOnPlay = true;
        m_playTween.Play(true);
    }

    private void ShowElseButton()
    {
        // The shared tween is disabled and its target cleared before being reused for the
        // description.
        m_playTween.enabled = false;
        m_playTween.tweenTarget = null;
        BuildName();
        // Reveals the create and select buttons, the career arrows and the name field, and hides
        // the mask.
        m_createPlayerButton.gameObject.SetActive(true);
        m_selectPlayerButton.gameObject.SetActive(true);
        m_nextBtn.gameObject.SetActive(true);
        m_lastBtn.gameObject.SetActive(true);
        gameObject.transform.Find("Bottom/Options/Player_Name").gameObject.SetActive(true);
        m_panelMask.gameObject.SetActive(false);
    }

    private void ShowSelectModel(GameObject go)
    {
        // The other cards leave before the chosen card starts its tween.
        LeaveElseCard(go);
        PlaySelectCardTween(go);
    }

    private void LeaveElseCard(GameObject selectCardObject)
    {
        for (int i = 0; i < m_carrerTrans.Count; i++)
        {
            // Only the first TweenPosition on each card is examined, since the inner loop breaks
            // after one pass.
            TweenPosition[] careerTweens = m_carrerTrans[i].GetComponents<TweenPosition>();
            CareerLine careerLine;
            if (m_careerLine.TryGetValue(selectCardObject.name, out careerLine))
            {
                for (int j = 0; j < careerTweens.Length; j++)
                {
                    if (careerTweens[j].tweenGroup == 2 && m_carrerTrans[i] != selectCardObject.transform)
                    {
                        TweenPosition careerTween = careerTweens[j];
                        careerTween.from = Vector3.zero;
                        // Every card except the chosen one tweens from zero: to the leave vector
                        // if its world x is positive, otherwise to its negation.
                        careerTween.to = m_carrerTrans[i].position.x > 0 ? careerLine.leaveVec : -careerLine.leaveVec;
                        careerTween.duration = 1f;
                        careerTween.ResetToBeginning();
                        careerTween.PlayForward();
                    }
                    break;
                }
            }
        }
        CreatePlayerAnimEvent.CardOut();
    }

    private void SetTweenData(UIPlayTween playTween, TweenPosition careerTween, Transform carrerTrans, CareerLine careerLine)
    {
        // Starts a one-second tween to zero on the card, targets the play tween at it and sets the
        // end point by the card's side.
        TweenPosition.Begin(carrerTrans.gameObject, 1.0f, Vector3.zero);
        playTween.tweenTarget = carrerTrans.gameObject;
        careerTween.to = carrerTrans.position.x > 0 ? careerLine.leaveVec : -careerLine.leaveVec;
    }

    private void PlaySelectCardTween(GameObject selectCardObject)
    {
        TweenPosition[] careerTweens = selectCardObject.transform.GetComponents<TweenPosition>();
        for (int j = 0; j < careerTweens.Length; j++)
        {
            if (careerTweens[j].tweenGroup == 2)
            {
                // A new play tween is added on each call. Its onFinished calls CardToModel, which
                // removes the delegate again.
                UIPlayTween playTween = card.GetChild(0).gameObject.AddComponent<UIPlayTween>();
                EventDelegate.Add(playTween.onFinished, CardToModel);
                // Moves the chosen card to zero over one second; the group 2 tween's end is set to
                // zero to match.
                TweenPosition.Begin(selectCardObject, 1.0f, Vector3.zero);
                playTween.tweenTarget = selectCardObject;
                playTween.tweenGroup = 2;
                careerTweens[j].to = new Vector3(0f, 0f, 0f);
                playTween.resetOnPlay = true;
                playTween.Play(true);
                break;
            }
        }
    }

    private void OnDrag_Career(GameObject go, Vector2 delta)
    {
        if (!m_isInChangeModelDrag)
        {
            // Dragging left goes to the next career and dragging right to the previous one; the
            // flag blocks more changes until release.
            if (delta.x < 0)
            {
                ChooseNextCareer();
            }
            else
            {
                ChooseLastCareer();
            }
            m_isInChangeModelDrag = true;
        }
    }

    private void OnDrag_End(GameObject go, bool state)
    {
        // onPress reports false on release, which re-arms career swiping.
        if (!state)
        {
            m_isInChangeModelDrag = false;
        }
    }

    private int NextCarerr(Career career)
    {
        int nextCareer = 0;
        // Adds one to step forward and wraps from Mechanic back to Knight.
        if (career != Career.Mechanic)
        {
            nextCareer = (int)career + 1;
        }
        else
        {
            nextCareer = (int)Career.Knight;
        }
        return nextCareer;
    }

    private int LastCarerr(Career career)
    {
        int lastCareer = 0;
        // Subtracts one to step back and wraps from Knight to Mechanic.
        if (career != Career.Knight)
        {
            lastCareer = (int)career - 1;
        }
        else
        {
            lastCareer = (int)Career.Mechanic;
        }
        return lastCareer;
    }

    private Vector3 BeganToAppearPos()
    {
        Vector3 beganToAppearPos = new Vector3();
        // Start x is the scaled screen width divided by 360 plus 2; a width of 1280 gives about
        // 5.56. Next starts at +5.56 and Last at -5.56.
        float appearPos = CommonHelper.UIHelps.AutoScaleSuitScreen().x / m_scale + m_extraLength;
        beganToAppearPos.x = m_selectCareerOrder == SelectCareerOrder.Next ? appearPos : -appearPos;
        beganToAppearPos.y = m_modelPos.y;
        beganToAppearPos.z = m_modelPos.z;
        return beganToAppearPos;
    }

    private void ChooseCareer(int career)
    {
        // The old model is cleared while m_selectCareer still names it, because UnloadModel's
        // weapon unload reads the career.
        ClearPreviousCareerModelAndState();
        m_selectCareer = career;
        LoadNowCareerModelToShow();
    }

    private void ClearPreviousCareerModelAndState()
    {
        // Stage markers are cleared first so Update does not act on the old model's animations.
        ClearAnimation();
        StopSound();
        UnloadModel();
        DestoryManagerVFX();
    }

    private void LoadNowCareerModelToShow()
    {
        ShowCareerModelRelated();
        // The model slides in from the side chosen by the last career change.
        ModelAppearMove();
    }

    private void ClearAnimation()
    {
        m_changeIdleAnimation = null;
        m_beforeChangeAnimation = null;
        m_shapeChangeAnimation = null;
        m_afterChangeAnimation = null;
    }

    private void ModelAppearMove()
    {
        // Adds a TweenPosition if the model lacks one. The tween restarts from the screen edge and
        // ends at m_modelPos after 0.3 s.
        TweenPosition modelMove = Common.UnityUtils.RequireComponent<TweenPosition>(m_model);
        modelMove.ResetToBeginning();
        modelMove.from = BeganToAppearPos();
        modelMove.to = m_modelPos;
        modelMove.duration = m_modelAppearTime;
        modelMove.PlayForward();
    }
    #endregion

    /// <summary>
    /// Pairs a card renderer with its latest camera-space depth so Tick can sort by depth.
    /// </summary>
    private class CardMeshHolder
    {
        public MeshRenderer mesh;
        public float z;
    }
}
