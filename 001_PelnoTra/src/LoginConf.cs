/*
 * Lists the login screen's panels, models, effects and sounds for LoginResSyncLoadManager, which
 * reads these arrays when loading is enabled. It walks them as one sequence in the order models,
 * effects, sounds, panels, and each entry counts as one step of progress. Entries may be empty or
 * repeated, and each one still takes its slot in that count.
 */
using UnityEngine;

public static class LoginConf
{
    /// <summary>
    /// Panel names turned into paths by MakeLoginPanelPath. They are loaded last, unloaded by
    /// UnloadUI, and empty names are skipped in both cases.
    /// </summary>
    public static string[] panels =
    { 
    "CreateCardPanel","CreatePlayerBut","CreatePlayerPanel","DeletePlayerPanel",
    "LoadingPanel","LoginPanel","Rename","LoginServerListPanel","NewProgressBar","Player",
    "SelectPlayerPanel","Server_Component","Start","StartGamePanel","StartGameNoticePanel"
    };

    /// <summary>
    /// Model names (25 entries) passed through MakeLoginSyncModelPath. Each one is loaded as an
    /// instantiated prefab, and the instance is unloaded again in the load callback.
    /// </summary>
    public static string[] models =
    {
    //天成
    "loginSync_landing_qskp01",
    "loginSync_landing_mfskp01",
    "loginSync_landing_ckkp01",
    "loginSync_landing_xllkp01",
    "loginSync_landing_kp05",
    "loginSync_landing_kp06",
    //FS
    "loginSync_w_1_4",
    "loginSync_w_1_103",
    "loginSync_player_1_5",
    "loginSync_player_1_100",
    //MF
    "loginSync_w_4_5",
    "loginSync_w_4_107",
    "loginSync_player_4_6",
    "loginSync_player_4_100",
    //LL
    "loginSync_w_3_6",
    "loginSync_w_3_11",
    "loginSync_player_3_5",
    "loginSync_player_3_100",
    //Tin
    "loginSync_w_2_10",
    "loginSync_w_2_202",
    "loginSync_player_2_6",
    "loginSync_player_2_100",
    "loginSync_w_5_3",
    "loginSync_player_5_3",
    "loginSync_player_5_100"
    };

    /// <summary>
    /// Effect paths (29 entries) passed through MakeLoginSyncVFXPath and then preloaded into the
    /// effect manager. Empty slots still advance the loader's counter.
    /// </summary>
    public static string[] vfx =
     {
     //高兴
     //FS
     //FS 龙 光剑 虚剑 魔剑
     "loginSync_g_2",
     //MF 爆扇 灵扇 魔扇
     "equip/loginSync_w1_1_5",
     "equip/loginSync_w1_2_5",
     "equip/loginSync_w1_3_5",
     //LL
     "qs/loginSync_ns_3",
     "qs/loginSync_s_10152",
     //伊森
     "eternal/loginSync_s_10151_01",
     string.Empty,
     //MF
     //FS
     //FS 龙 光剑 虚剑 魔剑
     "equip/loginSync_w2_1_5",
     "equip/loginSync_w2_2_5",
     "equip/loginSync_w2_3_5",
     //MF 爆扇 灵扇
     "mfs/loginSync_s_20151",
     "mfs/loginSync_s_20152",
     string.Empty,
     string.Empty,

     //LL
     //FS
     //FS 龙 光剑 虚剑 魔剑
     "equip/loginSync_w3_1_5",
     "equip/loginSync_w3_1_5",
     "equip/loginSync_w3_3_5",
     //LL
     "ck/loginSync_s_40151",
     "ck/loginSync_s_40152",
     //伊森
     "ck/loginSync_s_40151_01",
     string.Empty,
     
     //Tin
     //FS
     //FS 龙
     "equip/loginSync_w4_1_5",
     string.Empty,
     //FS 魔剑
     "equip/loginSync_w4_3_5",
     //LL
     //灵幻之力魔炮
     "ll/loginSync_s_30151",
     "ll/loginSync_s_30152",
     //伊森
     "ll/loginSync_s_30151_01",
     "ll/loginSync_s_30153",
     };

    /// <summary>
    /// Sound names (37 entries) go straight to PrepareSoundFX. Empty names are skipped but still
    /// counted, and UnLoadSound clears the immortal flag on the same names.
    /// </summary>
    public static string[] sounds =
     {
        //空的
        string.Empty,

        //帝国方
        "loginSync_intro1",//帝国方解说音效
        "loginSync_intro2",//帝国方解说音效
        "loginSync_intro3",//帝国方解说音效

        //解放军方
        "loginSync_intro4",//解放军方解说音效

        //通用音效
        "loginSync_card_cancel",//卡片指针掉落音效
        "loginSync_login_wiz_sound1",//FS卡片掉落音效
        "loginSync_card_page",//解说音效

        //卡片碎裂音效
        "loginSync_login_cardbreak",

        //帝国方个人与NPC交互1的台词音效
        "loginSync_login_pal_sound1",
        "loginSync_login_pal_sound2",
        "loginSync_login_pal_sound3",
        "loginSync_login_pal_sound4",
        "loginSync_login_pal_sound5",
        "loginSync_login_pal_sound6",

        //帝国方NPC交互2的台词音效
        "loginSync_login_loli_sound1",
        "loginSync_login_loli_sound2",
        "loginSync_login_loli_sound3",
        "loginSync_login_loli_sound4",
        "loginSync_login_loli_sound5",
        "loginSync_login_loli_sound6",
        "loginSync_login_loli_sound7",

        //帝国方与NPC交互台词
        "loginSync_login_wiz_sound1",
        "loginSync_login_wiz_sound2",
        "loginSync_login_wiz_sound3",
        "loginSync_login_wiz_sound4",
        "loginSync_login_wiz_sound5",
        "loginSync_login_wiz_sound6",
        "loginSync_login_wiz_sound7",
        "loginSync_login_wiz_sound8",

        //解放军与NPC交互
        "loginSync_login_ass_sound1",
        "loginSync_login_ass_sound2",
        "loginSync_login_ass_sound3",
        "loginSync_login_ass_sound4",
        "loginSync_login_ass_sound5",
        "loginSync_login_ass_sound6",
        "loginSync_login_ass_sound7"
        
    };
}
