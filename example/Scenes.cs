using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part in place of the scene files: each builder lays out only the objects that the
/// scripts look up, by name, tag, child path or component.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The game's levels, as its level set asset holds them.
    /// </summary>
    public static readonly LevelDefinitionSet LevelSet = ScriptableObject.CreateInstance<LevelDefinitionSet>();

    static Scenes()
    {
        LevelSet.Levels = new List<LevelDefinition> { Level("First Flight", "Level_001", 30), Level("Second Flight", "Level_002", 20) };
    }

    static LevelDefinition Level(string name, string scene, float target_time)
    {
        LevelDefinition level = ScriptableObject.CreateInstance<LevelDefinition>();
        level.Name = name;
        level.Scene = scene;
        level.TargetTime = target_time;
        level.LastChangedInVersion = 1;
        return level;
    }

    /// <summary>
    /// Each scene's builder, by the scene's name.
    /// </summary>
    public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>
    {
        { "TitlePage", TitlePage }, { "LevelSelect", LevelSelect }, { "Level_001", Level }, { "Level_002", Level },
    };

    public static void Register()
    {
        foreach (KeyValuePair<string, Action> scene in Builders)
        {
            Host.RegisterScene(scene.Key, scene.Value);
        }
    }

    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// Objects every scene holds; the copies after the first destroy themselves.
    /// </summary>
    static void Persistent()
    {
        GameObject flow = Make("GameFlowManager", null, typeof(GameFlowManager));
        GameFlowManager manager = flow.GetComponent<GameFlowManager>();
        manager.Levels = LevelSet;
        manager.Version = 2;
        manager.PauseMenuTemplate = Make("PauseMenu", flow.transform, typeof(RectTransform), typeof(PauseMenuController));
        manager.PauseMenuTemplate.SetActive(false);
        PauseMenuController menu = manager.PauseMenuTemplate.GetComponent<PauseMenuController>();
        Button(menu.transform, "NextLevelButton", 20, menu.Continue);
        Button(menu.transform, "RestartButton", 0, menu.Restart);
        Button(menu.transform, "LevelSelectButton", -20, menu.SelectLevel);
        Button(menu.transform, "MainMenuButton", -40, menu.MainMenu);

        Make("FaderImage", Make("ScreenFade", null, typeof(ScreenFadeController)).transform, typeof(RawImage));
    }

    public static GameObject Button(Transform parent, string name, float y, UnityAction click)
    {
        GameObject button = Make(name, parent, typeof(RectTransform), typeof(Button));
        button.transform.localPosition = new Vector3(0, y, 0);
        button.GetComponent<Button>().onClick.AddListener(click);
        Make("Text", button.transform, typeof(RectTransform), typeof(Text));
        return button;
    }

    public static void TitlePage()
    {
        Persistent();
        Make("Logo", null, typeof(RectTransform), typeof(ThruntLogoSlideInController));
        Make("Main Camera", null, typeof(Camera), typeof(TitleCameraZoom));
        Make("BackgroundCamera", null, typeof(Camera), typeof(ResAwareTitleScreenCamera)).GetComponent<Camera>().orthographicSize = 134;
        Make("Music", null, typeof(AudioSource), typeof(KeepAliveOnSceneChange)).GetComponent<AudioSource>().Play();
        Make("HelpText", null, typeof(RectTransform), typeof(Text), typeof(LoadTextFromResource)).GetComponent<LoadTextFromResource>().TextResourceName = "HelpText";
        GameObject flow = Make("TitleFlow", null, typeof(TransitionOnAfterTimeController), typeof(TransitionOffAfterTimeController));
        flow.GetComponent<TransitionOnAfterTimeController>().TimeUntilTransition = 0.2f;
        flow.GetComponent<TransitionOffAfterTimeController>().TimeUntilTransition = 2;
        flow.GetComponent<TransitionOffAfterTimeController>().TransitionName = "LevelSelect";
    }

    public static void LevelSelect()
    {
        Persistent();
        Make("FadeIn", null, typeof(TransitionOnAfterTimeController));
        GameObject list = Make("LevelList", null, typeof(RectTransform), typeof(LevelSelectSetupMenuItems));
        list.GetComponent<LevelSelectSetupMenuItems>().Levels = LevelSet;
        GameObject source = Make("ButtonSource", list.transform, typeof(RectTransform), typeof(Button), typeof(CallTransitionScript));
        source.transform.localPosition = new Vector3(0, 40, 0);
        source.GetComponent<Button>().onClick.AddListener(source.GetComponent<CallTransitionScript>().DoTransition);
        Make("Text", source.transform, typeof(RectTransform), typeof(Text));
        source.SetActive(false);
        Make("EventSystem", null, typeof(EventSystem), typeof(SendJoystickNavInput));
    }

    /// <summary>
    /// A shaft: the ship starts nose up over the floor, checkpoint 1 is at y 80, the target at 110
    /// and the ceiling at 140.
    /// </summary>
    public static void Level()
    {
        Persistent();
        Make("FadeIn", null, typeof(TransitionOnAfterTimeController));
        // Stands for the project's prefab assets: active templates under an inactive holder.
        Transform prefabs = Make("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        GameObject spawn_effect = Make("SpawnBubble", prefabs, typeof(SpawnBubbleController));
        GameObject dust_hit = Make("PlayerDustHitParticles", prefabs, typeof(ParticleSystem));

        Transform repo = Make("PrefabRepo", null).transform;
        GameObject player = Make("Player", repo, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(PlayerController));
        player.tag = "Player";
        player.SetActive(false);
        player.GetComponent<CircleCollider2D>().radius = 2;
        PlayerController controller = player.GetComponent<PlayerController>();
        controller.RotationResponsiveness = 10;
        controller.RotationRate = 180;
        controller.Thrust = 40;
        controller.DragFactor = 0.01f;
        controller.LevelImpactParticles = Make("LevelImpactParticles", prefabs, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Make("EngineParticles", player.transform, typeof(ParticleSystem));
        Make("PlayerShipSmokeParticles", player.transform, typeof(ParticleSystem));
        Make("PlayerDustKickupParticles", repo, typeof(ParticleSystem)).SetActive(false);

        Spawn("PlayerSpawn", 0, new Vector3(0, 0, 0), spawn_effect, dust_hit);
        Spawn("Checkpoint1", 1, new Vector3(0, 80, 0), spawn_effect, dust_hit);

        GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(PlayerFollowingCameraController));
        camera.GetComponent<Camera>().orthographicSize = 60;
        camera.GetComponent<PlayerFollowingCameraController>().Stiffness = 5;
        Make("TimeControl", null, typeof(TimeController));
        Make("ScreenShakeControl", null, typeof(ScreenShakeController));
        Make("EventSystem", null, typeof(EventSystem));

        Wall("Floor", new Vector2(0, -15), new Vector2(200, 10));
        Wall("Ceiling", new Vector2(0, 150), new Vector2(200, 20));
        GameObject target = Make("Target", null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(TargetController));
        target.transform.position = new Vector3(0, 110, 0);
        target.GetComponent<Rigidbody2D>().isKinematic = true;
        target.GetComponent<BoxCollider2D>().size = new Vector2(40, 20);
        target.GetComponent<BoxCollider2D>().isTrigger = true;
    }

    static void Spawn(string name, int checkpoint, Vector3 position, GameObject spawn_effect, GameObject dust_hit)
    {
        GameObject spawn = Make(name, null, typeof(BoxCollider2D), typeof(ParticleSystem), typeof(AudioSource), typeof(PlayerSpawnController));
        spawn.transform.position = position;
        spawn.GetComponent<BoxCollider2D>().size = new Vector2(30, 10);
        spawn.GetComponent<BoxCollider2D>().isTrigger = true;
        PlayerSpawnController controller = spawn.GetComponent<PlayerSpawnController>();
        controller.CheckpointID = checkpoint;
        controller.Angle = 90;
        controller.SpawnEffect = spawn_effect;
        controller.PlayerDustHitPrefab = dust_hit;
    }

    public static GameObject Wall(string name, Vector2 position, Vector2 size)
    {
        GameObject wall = Make(name, null, typeof(BoxCollider2D));
        wall.layer = LayerMask.NameToLayer("LevelGeometry");
        wall.transform.position = position;
        wall.GetComponent<BoxCollider2D>().size = size;
        return wall;
    }
}
