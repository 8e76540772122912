// Part of the start program (the engine's part): the prefabs the first scene's path loads are engine
// assets that are not shipped, so each is registered as a placeholder holding only the children the
// code looks up ("path:Component,..." adds components to that child, "" is the root). The UIRoot comes
// first: UIManager.Initialize picks up its three cameras by name and the UICanvas under it.
using System;
using Common;
using UnityEngine;

public static class StartPrefabs
{
    public static void Register()
    {
        Register(UIManager.PrefabPath, ":UIRoot", "Camera_UI:Camera", "Camera_UITop:Camera", "Camera_3D:Camera", "UICanvas:UICanvas");
        Register("Default/UI/SystemMessagePanel/SysTemMessagePanel", ":UIPanel", "Anchor/Offset/Background:UISprite",
            "Anchor/Offset/ButtonOne:UIButton", "Anchor/Offset/ButtonOne/Text:UILabel", "Anchor/Offset/ButtonTwo:UIButton",
            "Anchor/Offset/ButtonTwo/Text:UILabel", "Anchor/Offset/InformationText:UISprite",
            "Anchor/Offset/InformationText/Text:UILabel", "Anchor/Offset/InformationText/TestText:UILabel");
        Register("UI/Panel/WaitingPanel/WaitingPanel", "Anchor/Offset/Background");
        Register(PelnoTra.EquipTool.MakeLoginPanelPath("StartGamePanel"), "BottomAnchor/StartGameBtn", "BottomAnchor/btnSwitchAccount",
            "BottomRightAnchor/GameResVersion_Label:UILabel", "BottomRightAnchor/GameVersion_Label:UILabel",
            "checkboxanchor/setautoupdata", "checkboxanchor/setautoupdata/setautoupdata_OK");
        Register(PelnoTra.EquipTool.MakeLoginPanelPath("LoginPanel"), "Anchor/Input_UserName:UIInput", "Anchor/Input_UserName/Label:UILabel",
            "Anchor/Input_Password:UIInput", "Anchor/Button_Login", "Anchor/Auto_Password:UIToggle", "Anchor_Center/Button_BackToLS");
        Register(PelnoTra.EquipTool.MakeLoginPanelPath("CreatePlayerPanel"), "Bottom/Options/Player_Name/Input:UIInput",
            "Bottom/Options/Player_Name/Random_Name:UIButton", "Bottom/Options/Select_Player:UIButton", "Bottom/Options/Create_Player:UIButton",
            "Left/NextButton", "Right/LastButton", "Anchor/Offset/Mask:UISprite", "Anchor/Offset/BG:UISprite",
            "BottomLeft/Back_Button:UIImageButton", "Anchor/Offset/Show_Player/Model", "Anchor/Offset/Show_Player/PlayerInfoBg:UISprite",
            "Anchor/Offset/Show_Player/RoleIcon:UISprite", "Anchor/Offset/Profession_Introduction/BG",
            "Anchor/Offset/Profession_Introduction/Panel/Describle/Career_Describle:UILabel",
            "Anchor/Offset/Profession_Introduction/Panel/Title/TitleValue:UILabel", "Anchor/Offset/Profession_Introduction/Panel/Title/Desc:UILabel",
            "Anchor/Offset/Profession_Introduction/Panel/Radar/RadarPic:UISprite",
            "Anchor/Offset/Profession_Introduction/Panel/Radar/RadarPic/WordDesc/1:UILabel",
            "Anchor/Offset/Profession_Introduction/Panel/Radar/RadarPic/WordDesc/2:UILabel",
            "Anchor/Offset/Profession_Introduction/Panel/Radar/RadarPic/WordDesc/3:UILabel",
            "Anchor/Offset/Profession_Introduction/Panel/Radar/RadarPic/WordDesc/4:UILabel",
            "Anchor/Offset/Profession_Introduction/Panel/Radar/RadarPic/WordDesc/5:UILabel");
        Register(PelnoTra.EquipTool.MakeLoginPanelPath("CreateCardPanel"), "Player3D/Camera:Camera", "Player3D/ModelPoint/Camera",
            "Player3D/Point/Sphere/1", "Player3D/Point/Sphere/2", "Player3D/Point/Sphere/3", "Player3D/Point/Sphere/4",
            "Player3D/Point/Sphere/5", "Player3D/Point/Sphere/6");
        Register(PelnoTra.EquipTool.MakeLoginPanelPath("LoadingPanel"), ":UIPanel", "Anchor_BottomRight/Lable_Progress:UILabel",
            "Anchor_BottomRight/BG:UITexture");
        Register(PelnoTra.EquipTool.MakeLoginPanelPath("NewProgressBar"), ":UIProgressBar");
        // The six career cards: a mesh whose material the panel tints.
        foreach (string card in new string[] { "landing_qskp01", "landing_mfskp01", "landing_ckkp01", "landing_xllkp01", "landing_kp05", "landing_kp06" })
        {
            Register(PelnoTra.EquipTool.ResetLoginModelPath(card), ":MeshRenderer");
            Resources.Load<GameObject>(PelnoTra.EquipTool.ResetLoginModelPath(card)).renderer.sharedMaterial = new Material((Shader)null);
        }
    }

    static void Register(string prefab, params string[] paths)
    {
        GameObject root = new GameObject(System.IO.Path.GetFileName(prefab));
        foreach (string entry in paths)
        {
            string[] parts = entry.Split(':');
            Transform node = root.transform;
            foreach (string name in parts[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Transform child = node.Find(name);
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.parent = node;
                }
                node = child;
            }
            if (parts.Length > 1)
            {
                foreach (string component in parts[1].Split(','))
                {
                    node.gameObject.AddComponent(typeof(UIScene).Assembly.GetType(component) ?? typeof(UIPanel).Assembly.GetType(component) ?? typeof(Camera).Assembly.GetType("UnityEngine." + component));
                }
            }
        }
        Resources.Register(prefab, root);
    }
}
