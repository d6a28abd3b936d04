/*
 * Exercises the game end to end through Run: each test seeds the player prefs, launches a fresh
 * scene, drives it with text commands (tap, click, touch, key, wait) and checks the screen text
 * that Run.Do returns, the console log, the saved prefs and the objects left in the scene. Run
 * resets static fields and replaces the log on every launch, so a test's log and counter
 * assertions see only what happened since its last Launch. The tests share that static state and
 * rely on running one at a time.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests
{
    /// <summary>
    /// Puts a copy of the camera's strawberry prefab at the pet, shifted right by ahead units, so
    /// that a later "touch Strawberry" command has an instance to hit. A pet must be in the scene,
    /// since Run.Pet is null otherwise and reading its position throws.
    /// </summary>
    static void StrawberryAtPet(CamControl cam, float ahead = 0) =>
        Object.Instantiate(cam.strawberry, Run.Pet.position + new Vector3(ahead, 0, 0), Quaternion.identity);

    [Fact]
    public void LaunchRestoresTheSavedGameAndShowsTheMenu()
    {
        // With Unlocked 1 the assertions below expect the cat and dog slots open and the panda
        // locked, and the saved slot makes the dog the selected one.
        Run.Prefs(("CharacterName", "Dog"), ("BestResult", 4), ("Strwb", 7), ("Sound", 0), ("Unlocked", 1), ("SelectedSlot", "DogSlot"));
        var cam = Run.Launch(true);
        var screen = Run.Do("wait 1");

        Assert.Equal("Dog(Clone)", Run.Pet.name);
        // Distance markers must sit every 3 units from x 3 to x 30, and the best marker at 12 is
        // BestResult 4 times that same 3-unit spacing.
        Assert.Equal(Enumerable.Range(1, 10).Select(i => 3f * i), Run.Named("Line(Clone)").Select(t => t.position.x));
        Assert.Equal(12, Run.Named("BestLine(Clone)").Single().position.x);
        Assert.Equal(0, AudioListener.volume);
        Assert.Contains("Best: 4 | ", screen);
        // The target is 16 here, with one pet unlocked; the tests that unlock nothing expect 15.
        Assert.Contains("Strawberries: 7/16 | ", screen);
        Assert.Contains("sound: SoundOff | Menu: MenuShow", screen);
        Assert.Contains("CatSlot CatIcon unlocked | DogSlot DogIcon selected | PandaSlot LockedIcon locked", screen);
        Assert.True(cam.bestScoreText2.transform.position.y < -900);
        // All three ad kinds must already be loading at launch, before any click.
        foreach (var ad in new[] { "AdView.loadAd", "InterstitialAd.loadAd", "getRewardedVideoAdInstance.loadAd" })
            Assert.Contains(ad, Run.Log.ToString());
    }

    [Fact]
    public void ReplaySavesStrawberriesAndStartsARun()
    {
        Run.Prefs(("FirstRunTutorial", 1));
        var menu = Run.Launch(true);
        // The counter is set before Play so that the save done on Play shows up as Strwb 5.
        CamControl.strawberrys = 5;
        Assert.Contains("Menu: MenuHide", Run.Do("click Play"));
        Assert.Equal(5, PlayerPrefs.GetInt("Strwb"));

        Assert.Contains("| Score: 0 |", Run.Do("wait 0.5"));
        // A different CamControl after the wait means Play reloaded the scene.
        Assert.NotSame(menu, Camera.main.GetComponent<CamControl>());
        Run.Do("tap", "wait 0.5");
        Assert.True(Run.Pet.position.x > 1);
    }

    [Fact]
    public void FirstReplayWaitsForTheTutorial()
    {
        // Launch without keepPrefs clears the prefs, so FirstRunTutorial is missing and Play has
        // to stop at the tutorial instead of reloading.
        var menu = Run.Launch();
        Assert.Contains("TutorialText: Tap low", Run.Do("click Play", "wait 2"));
        Assert.Equal(0, Time.timeScale);
        Assert.Same(menu, Camera.main.GetComponent<CamControl>());

        // Dismissing the tutorial is what lets the reload happen and turns on the score text.
        Run.Do("click TutorialInfo", "wait 0.5");
        Assert.NotSame(menu, Camera.main.GetComponent<CamControl>());
        Assert.True(Camera.main.GetComponent<CamControl>().score.enabled);
    }

    [Fact]
    public void TapsWalkScoreAndSpawnAhead()
    {
        // BestResult 1 is low enough that twenty taps beat it, which is why the record colour and
        // the new-best animation are expected.
        var cam = Run.Playing(("BestResult", 1));
        for (int i = 0; i < 20; i++)
            Run.Do("tap", "wait 0.3");

        float x = cam.transform.position.x;
        Assert.InRange(Run.Pet.position.x - x, 0, 0.5f);
        // The score is the camera's x divided by the 3-unit spacing and rounded down, so a camera
        // at x 10.2 must show "3".
        Assert.Equal(Math.Floor(x / 3).ToString(), cam.score.text);
        Assert.Equal(cam.recordColor, cam.score.color);
        Assert.Equal("NewBestShow", cam.newBest.lastPlayed);
        Assert.Empty(Run.Named("BestLine(Clone)"));
        var lines = Run.Named("Line(Clone)").Select(t => t.position.x).ToArray();
        // Exactly 25 markers are left, none at or before x 3 and at least one past the camera, so
        // markers behind the run must go while new ones appear ahead.
        Assert.Equal(25, lines.Length);
        Assert.True(lines.Min() > 3 && lines.Max() > x);
    }

    [Fact]
    public void TapHighOnTheScreenDoesNotPush()
    {
        Run.Playing();
        // A tap at y 1900, near the top of the 1920-high stub screen, must not move the pet off x
        // 0.
        Run.Do("tap 1900", "wait 0.5");
        Assert.Equal(0, Run.Pet.position.x);
    }

    [Fact]
    public void StrawberriesUnlockTheNextPet()
    {
        var cam = Run.Playing();
        StrawberryAtPet(cam, 1);
        // One strawberry with nothing unlocked reads 1 of 15.
        Assert.Contains("Strawberries: 1/15", Run.Do("touch Strawberry"));

        // At 14, one more strawberry reaches the target of 15: the count must reset to 0, the
        // target rise to 16 and the dog become both unlocked and the saved choice.
        CamControl.strawberrys = 14;
        StrawberryAtPet(cam);
        var screen = Run.Do("touch Strawberry", "wait 0.1");
        Assert.Contains("Strawberries: 0/16", screen);
        Assert.Contains("DogSlot DogIcon", screen);
        Assert.Equal("NewCharacterShow", cam.newCharacter.lastPlayed);
        Assert.Equal(("Dog", "DogSlot"), (PlayerPrefs.GetString("CharacterName"), PlayerPrefs.GetString("SelectedSlot")));

        PlayerPrefs.SetInt("Unlocked", 2);
        Run.Launch(true);
        // After a second unlock a relaunch must still render a number, whatever target it then
        // shows.
        Assert.Matches("Strawberries: \\d+ \\|", Run.Do("wait 0.1"));
    }

    [Fact]
    public void AStrawberryCountsOnce()
    {
        var cam = Run.Playing();
        StrawberryAtPet(cam);
        // Both touches hit the same instance, and only the first may count.
        Run.Do("touch Strawberry", "touch Strawberry");
        Assert.Equal(1, CamControl.strawberrys);
    }

    [Fact]
    public void FallEndsTheRunAndShowsTheMenu()
    {
        Run.Playing(("BestResult", 3));
        Run.Do("tap", "wait 1");
        var pet = Run.Pet.GetComponent<CharacterControl>();
        CamControl.strawberrys = 2;
        // After one tap the run scores 1, which the log shows submitted; that is below the best of
        // 3, so the best text must stay at 3.
        var screen = Run.Do("touch Finish", "wait 1.5");

        Assert.False(pet.footFJoint.useMotor);
        // After the fall the foot motor must be off and every spring joint on the pet left at
        // frequency 1.
        Assert.All(pet.GetComponentsInChildren<SpringJoint2D>(), j => Assert.Equal(1, j.frequency));
        Assert.True(pet.fall.isPlaying);
        Assert.Contains("BestText: Best: 3 |", screen);
        Assert.Contains("Menu: MenuShow", screen);
        Assert.Contains("RewardedButton: VideoRewardButtonIdle", screen);
        Assert.True(Camera.main.GetComponent<CamControl>().score.transform.position.y < 1300);
        Assert.Equal(2, PlayerPrefs.GetInt("Strwb"));
        Assert.Contains("score 1 submitted to Score", Run.Log.ToString());
        // Exactly one interstitial may be shown for the fall.
        Assert.Single(Regex.Matches(Run.Log.ToString(), "InterstitialAd.show"));
    }

    [Fact]
    public void ChoosingAPetReplacesAndSavesIt()
    {
        Run.Prefs(("FirstRunTutorial", 1), ("Unlocked", 1));
        var cam = Run.Launch(true);
        Run.Do("click NewCharacter Dog");
        Assert.Equal(("Dog(Clone)", "Dog"), (Run.Pet.name, PlayerPrefs.GetString("CharacterName")));
        Assert.Contains("CatSlot CatIcon unlocked | DogSlot DogIcon selected", Run.Do("click Reselect DogSlot"));
        Assert.Equal("DogSlot", PlayerPrefs.GetString("SelectedSlot"));

        // A whole run is played and a pet reselected from the end menu; afterwards the new scene
        // must have a dog that has not fallen.
        Run.Do("click Play", "wait 0.5", "touch Finish", "wait 1.5", "click Reselect DogSlot", "click CloseUnlocks", "wait 0.5");
        Assert.False(Camera.main.GetComponent<CamControl>().charIsFall);
        Assert.Equal("Dog(Clone)", Run.Pet.name);
    }

    [Fact]
    public void ReselectOfALockedSlotChangesNothing()
    {
        Run.Launch();
        // A locked slot must leave the cat selected and write no SelectedSlot at all.
        Assert.Contains("CatSlot CatIcon selected | DogSlot LockedIcon locked | PandaSlot LockedIcon locked", Run.Do("click Reselect PandaSlot"));
        Assert.False(PlayerPrefs.HasKey("SelectedSlot"));
    }

    [Fact]
    public void SoundSwitchIsKeptForTheNextLaunch()
    {
        Run.Launch();
        Assert.Contains("sound: SoundOff", Run.Do("click Sound"));
        Assert.Equal((0f, 0), (AudioListener.volume, PlayerPrefs.GetInt("Sound")));
        // Escape quits the first launch, which in the stub saves the prefs, before the second
        // launch keeps them and must restore the muted volume.
        Run.Do("key escape");
        Run.Launch(true);
        Assert.Equal(0, AudioListener.volume);
        Assert.Contains("sound: SoundOn", Run.Do("click Sound"));
    }

    [Fact]
    public void TutorialPausesAndHidesThePet()
    {
        Run.Playing();
        // The first click pauses the run and removes the pet, and the second click must undo both.
        Run.Do("click TutorialInfo");
        Assert.Equal(0, Time.timeScale);
        Assert.Null(Run.Pet);
        Run.Do("click TutorialInfo");
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(Run.Pet);
    }

    [Fact]
    public void ScoreShowsAndHides()
    {
        Run.Playing();
        Assert.DoesNotContain("Score:", Run.Do("click HideScore"));
        Assert.Contains("Score: 0", Run.Do("click ShowScore"));
    }

    [Fact]
    public void ShareSendsAScaledPictureOfTheScreen()
    {
        var cam = Run.Launch();
        // The menu button is hidden while the picture is taken and must be back after 0.1 s. The
        // log must show the picture scaled to 512 by 512.
        Run.Do("click Share");
        Assert.False(cam.menuButton.gameObject.activeInHierarchy);
        Run.Do("wait 0.1");
        Assert.True(cam.menuButton.gameObject.activeInHierarchy);
        Assert.Matches("Share: My best score \\|.* 0 .*\\| picture 512x512", Run.Log.ToString());
    }

    [Fact]
    public void BilinearBlendsTheFourNearestPixels()
    {
        var tex = new Texture2D(2, 2);
        // The red values run 0 and 0.4 along the first row, then 0.8 and 1.
        tex.SetPixels(new[] { new Color(0, 0, 0), new Color(0.4f, 0, 0), new Color(0.8f, 0, 0), new Color(1, 0, 0) });
        TextureScale.Bilinear(tex, 4, 4);
        var pixels = tex.GetPixels();
        Assert.Equal((4, 4, 16), (tex.width, tex.height, pixels.Length));
        // The expected values match sampling source position x/2, held at the last pixel: column 1
        // falls halfway between 0 and 0.4, giving 0.2, and column 3 stays at 0.4. Pixel 5 falls in
        // the middle of all four, giving (0 + 0.4 + 0.8 + 1) / 4 = 0.55.
        Assert.Equal(new[] { 0f, 0.2f, 0.4f, 0.4f }, pixels.Take(4).Select(c => (float)Math.Round(c.r, 3)));
        Assert.Equal(0.55f, pixels[5].r, 3);
    }

    [Fact]
    public void LeaderboardSignsInAndShowsTheBoard()
    {
        var cam = Run.Launch();
        // Not connected at launch; the wait gives the sign-in time before the board is opened.
        Assert.NotEqual(UM_ConnectionState.CONNECTED, UM_GameServiceManager.instance.ConnectionSate);
        Run.Do("wait 0.5", "click Leaders");
        Assert.Contains("Game services board Score: best 0", Run.Log.ToString());

        // The score goes through to the Social stub, whose board keeps 7 as its best and prints it
        // when the leaderboard is loaded.
        cam.SendScore(7);
        Run.Do("click LoadLeaderboard");
        Assert.Contains("Leaderboard com.walking.pet.scoreboard: best 7", Run.Log.ToString());
    }

    [Fact]
    public void RewardedVideoPaysThreeStrawberriesAndCanUnlock()
    {
        Run.Launch();
        Run.Do("click RewardedButton");
        // One rewarded video must pay three strawberries, save them and leave the game unpaused.
        Assert.Equal((3, 3, 1f), (CamControl.strawberrys, PlayerPrefs.GetInt("Strwb"), Time.timeScale));

        // 12 plus the 3 paid reaches the target of 15, so the count must reset to 0 and one pet
        // become unlocked.
        CamControl.strawberrys = 12;
        Assert.Contains("DogSlot DogIcon", Run.Do("click RewardedButton"));
        Assert.Equal((0, 0, 1), (CamControl.strawberrys, PlayerPrefs.GetInt("Strwb"), PlayerPrefs.GetInt("Unlocked")));
    }

    [Fact]
    public void OneInterstitialForEachSceneLoad()
    {
        Run.Playing();
        Assert.Contains("FrameLayout$LayoutParams.gravity(80)", Run.Log.ToString());
        Run.Do("touch Finish", "wait 1.5");
        // A direct call after the interstitial already shown at the fall must not show another one
        // in the same scene.
        GameObject.FindGameObjectWithTag("ActiveGO").GetComponent<Monetization>().ShowInterstitial();
        Assert.Single(Regex.Matches(Run.Log.ToString(), "InterstitialAd.show"));

        // A new scene load allows one more interstitial, making two in all.
        Run.Do("click Play", "wait 0.5", "touch Finish", "wait 1.5");
        Assert.Equal(2, Regex.Matches(Run.Log.ToString(), "InterstitialAd.show").Count);
    }

    [Fact]
    public void NoAdsPurchaseAnswersUnpaid()
    {
        Run.Launch();
        // With no handler marking it paid, the purchase must fail, store no NoAds flag and keep
        // the banner.
        Run.Do("click InAppButton");
        Assert.Contains("Billing: NoAds not paid", Run.Log.ToString());
        Assert.False(PlayerPrefs.HasKey("NoAds"));
        Assert.DoesNotContain("Banner ad hidden", Run.Log.ToString());
    }

    [Fact]
    public void PaidNoAdsHidesTheBanner()
    {
        Action<UM_PurchaseResult> paid = result => result.isSuccess = true;
        Run.Launch();
        // The handler marks the result paid only for this click and is removed right after, so
        // later purchases in the test process stay unpaid.
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += paid;
        Run.Do("click InAppButton");
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= paid;
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
        Assert.Contains("Banner ad hidden", Run.Log.ToString());
    }

    [Fact]
    public void TextsComeFromTheSystemLanguage()
    {
        Run.Launch();
        Assert.Contains("PlayText: Play |", Run.Do("wait 0.1"));
        Assert.Null(Localizer.GetText("Missing"));
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        // The French culture only has to hold during Launch, where the texts are picked; the
        // finally restores it so later tests do not run in French.
        try { Run.Launch(); }
        finally { CultureInfo.CurrentUICulture = culture; }
        Assert.Contains("PlayText: Jouer |", Run.Do("wait 0.1"));

        var localizer = new GameObject("Localizer").AddComponent<Localizer>();
        // The text mixes CRLF and LF endings, a line starting with //, an empty value and a blank
        // line; the asserts below require the comment line to be skipped and PlayText still read.
        localizer.defaultLang = new TextAsset { text = "// Texts=key=text\r\nEmptyText=\n\r\nPlayText=Play\r\n" };
        localizer.langs = new TextAsset[0];
        localizer.allTexts = new Text[0];
        // Awake is sent by hand so that the localizer parses the assets assigned after
        // AddComponent.
        localizer.gameObject.SendMessage("Awake");
        Assert.Equal("Play", Localizer.GetText("PlayText"));
        Assert.Null(Localizer.GetText("// Texts"));
    }

    [Fact]
    public void FpsCounterShowsSixty()
    {
        Run.Launch();
        Assert.Contains("FPS: 60 fps", Run.Do("wait 0.5"));
    }

    [Fact]
    public void ScreenshotIsWrittenIntoTheScreenshotsFolder()
    {
        // A temporary working directory is used because the stub's data path is the current
        // directory; the first K press must fail with no screenshots folder, the second must write
        // the file once it exists.
        var folder = Directory.CreateTempSubdirectory().FullName;
        var current = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(folder);
        try
        {
            Run.Launch();
            Run.Do("key k");
            Assert.Contains("DirectoryNotFoundException", Run.Log.ToString());
            Directory.CreateDirectory("screenshots");
            Run.Do("key k");
        }
        finally { Directory.SetCurrentDirectory(current); }
        var shot = Directory.GetFiles(Path.Combine(folder, "screenshots")).Single();
        Assert.Matches("screen_2550x3300_.*\\.png$", shot);
        // A PNG file starts with byte 0x89 followed by the letters PNG.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(shot).Take(4));
    }

    [Fact]
    public void ShadowFollowsThePetOnTheGround()
    {
        var cam = Run.Playing();
        Run.Do("tap", "wait 2");
        // Lifting the pet by 0.5 units must leave the shadow on y 0 under it, with its x scale cut
        // to 0.5.
        Run.Pet.position += new Vector3(0, 0.5f, 0);
        Run.Do("wait 0.1");
        var shadow = Run.Named("Shadow").Single();
        Assert.Equal(Run.Pet.position.x, shadow.position.x, 2);
        Assert.Equal(0, shadow.position.y);
        Assert.Equal(0.5f, shadow.localScale.x, 3);

        // The dog prefab is shifted 3 units right before it is picked, so the shadow must follow
        // the new pet's real position.
        foreach (var part in cam.petPrefabs[1].transform.GetComponentsInChildren<Transform>())
            part.position += new Vector3(3, 0, 0);
        Run.Do("click NewCharacter Dog", "wait 0.1");
        Assert.Equal(Run.Pet.position.x, Run.Named("Shadow").Single().position.x, 2);
    }

    [Fact]
    public void EscapeQuits()
    {
        Run.Launch();
        Run.Do("key escape");
        Assert.True(Engine.quit);
    }
}
