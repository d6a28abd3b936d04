/*
 * Builds level 0 in code, whatever level number it is given. It makes the camera with CamControl,
 * whose fields are wired here to labels, pictures and animated UI, a localizer fed with two
 * language files, the pet prefabs with their slots, and the other prefabs. Each new GameObject
 * joins the engine's live objects at once, and Engine.Prefab takes prefabs back out so they serve
 * only as originals for copies. The engine wakes the scene's scripts after Build returns, so every
 * field set here is in place first.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Level 0, built in code as the Unity scene would hold it: the camera, the UI, the ad controller and
/// the prefabs. Art is a blank placeholder: a named Sprite.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The order of these names fixes the index shared by petPrefabs, allIconSprites and
    /// allContentButtons; index 0 starts selected and unlocked.
    /// </summary>
    public static readonly string[] PetNames = { "Cat", "Dog", "Panda" };
    public static readonly Color Selected = new Color(1, 0.8f, 0.2f), Unlocked = new Color(1, 1, 1), Locked = new Color(0.4f, 0.4f, 0.4f);

    public static void Build(int level)
    {
        var showHide = new GameObject("ShowHideScore", typeof(RectTransform)).AddComponent<ShowHideScore>();
        // The MainCamera tag is what Camera.main finds, and Host reaches CamControl through it.
        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.transform.position = new Vector3(0, 4, -10);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<AudioSource>();
        cameraObject.AddComponent<ScreenShooter>();
        var cam = cameraObject.AddComponent<CamControl>();
        showHide.camScr = cam;
        new GameObject("Monetization") { tag = "ActiveGO" }.AddComponent<Monetization>();

        cam.score = Label("Score", "0");
        // The score starts hidden; ScoreDown is handed the same label and its RectTransform,
        // placed at screen point (540, 1700).
        cam.score.enabled = false;
        cam.scoreScr = cam.score.gameObject.AddComponent<ScoreDown>();
        cam.scoreScr.rt = (RectTransform)cam.score.transform;
        cam.scoreScr.text = cam.score;
        cam.score.transform.position = new Vector3(540, 1700, 0);
        cam.strawbText = Label("Strawberries", "0");
        cam.bestScoreText1 = Label("Best", "0");
        cam.bestScoreText2 = Label("BestText", "");
        cam.bestScoreText2.enabled = false;
        cam.gameOverObjs = new[] { cam.bestScoreText2.gameObject };
        Label("FPS", "").gameObject.AddComponent<FPSCounter>();
        cam.soundOn = Art<Sprite>("SoundOn");
        cam.soundOff = Art<Sprite>("SoundOff");
        // The sound icon starts with no sprite. Host.Screen reads its sprite name, so a script
        // must set one before the first screen is printed.
        cam.soundIcon = Picture("SoundIcon", null);
        cam.petUnlockIcon = Picture("PetUnlockIcon", null);
        cam.gameTitle = UI("Title");
        // These objects are UI, so Host.Screen lists the clip each one last played.
        cam.menuButton = Animated(UI("Menu"), "MenuShow");
        cam.newBest = Animated(UI("NewBest"), "NewBestShow");
        cam.newCharacter = Animated(UI("NewCharacter"), "NewCharacterShow");
        cam.petButton = Animated(UI("PetButton"), "PetButtonBlink").gameObject;
        var rewarded = Animated(UI("RewardedButton"), "VideoRewardButtonShow").gameObject;
        rewarded.tag = "RewardedButton";
        cam.showRB = true;
        cam.disableButtonsForShare = new[] { cam.menuButton.gameObject, rewarded };
        cam.recordColor = new Color(1, 0.3f, 0.3f);
        cam.selectedContentColor = Selected;
        cam.unlockedContentColor = Unlocked;

        var localizer = UI("Localizer").AddComponent<Localizer>();
        // Language reads Languages/English.txt and Languages/French.txt beside the program while
        // the level is built, and a missing file throws here.
        localizer.defaultLang = Language("English");
        localizer.langs = new[] { Language("French") };
        localizer.allTexts = new[] { Label("PlayText", ""), Label("TutorialText", ""), Label("UnlockedText", "") };
        cam.tutorialButton = localizer.allTexts[1].gameObject;
        cam.tutorialPlayButton = UI("TutorialPlay");
        // Both tutorial objects start inactive, so the engine skips their scripts and the object
        // finders don't see them until something activates them.
        cam.tutorialButton.SetActive(false);
        cam.tutorialPlayButton.SetActive(false);

        cam.petPrefabs = PetNames.Select(Pet).ToArray();
        cam.allIconSprites = PetNames.Select(n => Art<Sprite>(n + "Icon")).ToArray();
        cam.allContentButtons = PetNames.Select((n, i) =>
        {
            var slot = Picture(n + "Slot", null);
            // Only slot 0 starts selected, with its own icon and an enabled button; the others are
            // grey, show LockedIcon and have their button disabled.
            slot.color = i == 0 ? Selected : Locked;
            var icon = Picture(n + "Icon", i == 0 ? cam.allIconSprites[0] : Art<Sprite>("LockedIcon"));
            // Parenting makes the icon child 0 of its slot, which Host.Screen reads for the icon's
            // sprite name.
            icon.transform.parent = slot.transform;
            slot.gameObject.AddComponent<Button>().enabled = i == 0;
            return slot;
        }).ToArray();

        cam.line = Prefab("Line", "Untagged");
        cam.lineBest = Prefab("BestLine", "Untagged");
        // Obstacle and ground share the Finish tag, and the strawberry has its own tag, which the
        // host's touch command looks up.
        cam.obstacle = Prefab("Obstacle", "Finish");
        cam.obstacle.AddComponent<Renderer>();
        cam.ground = Prefab("Ground", "Finish");
        cam.strawberry = Prefab("Strawberry", "Strawberry");
        cam.strawberry.AddComponent<Strawberry>();
        cam.strawberry.AddComponent<AudioSource>();
        Animated(cam.strawberry, "StrawberryTaken");
        // The ground is the only prefab copied into the scene here, one unit below the origin.
        Object.Instantiate(cam.ground, new Vector3(0, -1, 0), Quaternion.identity);
    }

    static GameObject Pet(string name)
    {
        var pet = new GameObject(name);
        pet.transform.position = new Vector3(0, 1.5f, 0);
        pet.AddComponent<Rigidbody2D>().fixedAngle = true;
        var control = pet.AddComponent<CharacterControl>();
        // The three AudioSources are added in this order, so GetComponent<AudioSource> on the pet
        // gives the specific one; FallSound is given the fall source.
        control.specific = pet.AddComponent<AudioSource>();
        control.fall = pet.AddComponent<AudioSource>();
        control.tap = pet.AddComponent<AudioSource>();
        pet.AddComponent<FallSound>().fallSoundSource = control.fall;
        control.footFJoint = Part(pet, "FrontFoot", 0.5f).AddComponent<HingeJoint2D>();
        control.footFCollider = control.footFJoint.gameObject.AddComponent<CircleCollider2D>();
        control.footBJoint = Part(pet, "BackFoot", 0.5f).AddComponent<HingeJoint2D>();
        control.footBCollider = control.footBJoint.gameObject.AddComponent<CircleCollider2D>();
        control.footFJoint.limits = control.footBJoint.limits = new JointAngleLimits2D { min = -30, max = 30 };
        control.downPosTr = Part(pet, "Down", 0.5f).transform;
        Part(pet, "Body", 1.5f).AddComponent<SpringJoint2D>().frequency = 5;
        control.eyesAnimation = Animated(Part(pet, "Eyes", 2), "EyesLook");
        control.eyesCirclesAnimation = Animated(Part(pet, "EyesCircles", 2), "EyesScale");
        control.mouthAnimation = Animated(Part(pet, "Mouth", 1.8f), "MouthOpen");
        Part(pet, "Shadow", 0).AddComponent<Shadow>();
        // Engine.Prefab walks the transform tree, so it must come after every part is parented, or
        // the parts would stay live as scene objects.
        Engine.Prefab(pet);
        return pet;
    }

    static GameObject Part(GameObject pet, string name, float y)
    {
        var part = new GameObject(name);
        // Positions are world values in this engine, so y is the part's height in the world, and
        // moving the pet later leaves its parts where they are.
        part.transform.position = new Vector3(0, y, 0);
        part.transform.parent = pet.transform;
        return part;
    }

    static GameObject Prefab(string name, string tag)
    {
        var prefab = new GameObject(name) { tag = tag };
        prefab.AddComponent<Collider2D>();
        Engine.Prefab(prefab);
        return prefab;
    }

    static GameObject UI(string name) => new GameObject(name, typeof(RectTransform));

    static Text Label(string name, string text)
    {
        var label = UI(name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Sprite sprite)
    {
        var picture = UI(name).AddComponent<Image>();
        picture.sprite = sprite;
        return picture;
    }

    static Animation Animated(GameObject owner, string clip)
    {
        var animation = owner.AddComponent<Animation>();
        animation.clip = Art<AnimationClip>(clip);
        return animation;
    }

    static T Art<T>(string name) where T : Object, new() => new T { name = name };

    static TextAsset Language(string name) =>
        new TextAsset { name = name, text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Languages", name + ".txt")) };
}
