// Part of the start program: the start option that acts for the player where the client waits for
// a choice (no input in a headless run). At character creation it taps the middle career card,
// types the name given on the command line into the panel's name input and taps Create, once; the
// client does the rest.
using System;
using UnityEngine;

public class StartPlayer : MonoBehaviour
{
    public string playerName;

    void Update()
    {
        if (GameSceneManager.sharedInstanceUnsafe == null)
        {
            return;
        }
        Common.GameManager.IGameScene scene = GameSceneManager.sharedInstance.GetCurrentTickScene();
        CreatePlayerState state = scene != null ? scene.GetCurrentState() as CreatePlayerState : null;
        if (state == null || state.createPlayerPanel == null)
        {
            return;
        }
        // The panel is ready for the player once its Create button listens.
        Transform options = state.createPlayerPanel.transform.Find("Bottom/Options");
        UIEventListener create = options.Find("Create_Player").GetComponent<UIEventListener>();
        if (create == null || create.onClick == null)
        {
            return;
        }
        // The player taps the card in the middle of the ring (the first career, card "1"), names the
        // player and taps Create.
        Transform card = GameObject.Find("CreateCardPanel").transform.Find("Player3D/Point/Sphere/1/1");
        enabled = false;
        Console.WriteLine("start: creating the player " + playerName + ", career " + (Career)int.Parse(card.name));
        state.createPlayerPanel.OnClick_Type(card.gameObject);
        options.Find("Player_Name/Input").GetComponent<UIInput>().value = playerName;
        UICamera.Notify(create.gameObject, "OnClick", null);
    }
}
