/*
 * Boots small one-scene setups through Engine and checks single scripts over simulated time: a
 * spinning rect, a coin burst, the cowry-throw visuals and clips, sharing with a screenshot, and
 * the Facebook example menus. Each test builds its objects inside the delegate passed to BootWith,
 * then drives frames, input and clicks and reads the results back.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallScriptsTests
{
    /// <summary>Boots a scene holding what build makes, the way a scene file would hold it.</summary>
    static void BootWith(Action build)
    {
        Engine.RegisterScene("Test", build);
        // Each boot gets its own empty data folder under the temp directory, so files saved by one
        // test are not seen by the next.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Engine.quiet = true;
        Engine.Boot("Test");
    }

    static Sprite[] Sheet(int count)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite { name = "frame" + i }).ToArray();
    }

    [Fact]
    public void RotationTurnsItsRectTransformEachFrame()
    {
        Rotation rotation = null;
        BootWith(() => rotation = new GameObject("spinner", typeof(RectTransform), typeof(Rotation)).GetComponent<Rotation>());
        rotation._rotationSpeed = 2f;
        Engine.Run(0.2f);
        Assert.Equal(20f, rotation.transform.localRotation.eulerAngles.z, 3);
    }

    [Fact]
    public void CoinAnimSendsThirteenCoinsToTheTargetAndDestroysThemOnArrival()
    {
        CoinAnim anim = null;
        BootWith(() =>
        {
            anim = new GameObject("coins", typeof(CoinAnim)).GetComponent<CoinAnim>();
            anim.parentRect = (RectTransform)new GameObject("parent", typeof(RectTransform)).transform;
            anim.stopAnimRect = (RectTransform)new GameObject("target", typeof(RectTransform)).transform;
            anim.stopAnimRect.localPosition = new Vector3(100f, 200f, 0f);
            anim.imagePrefab = Engine.Prefab(new GameObject("coin", typeof(Image))).GetComponent<Image>();
        });
        Engine.PressMouse();
        Engine.Run(0.5f);
        // Coins are parented under parentRect, so its child count tracks the live coins: 13 half a
        // second after the press, and none at 1.05 seconds, once every coin has reached the target
        // and been destroyed.
        Assert.Equal(13, anim.parentRect.childCount);
        Engine.Run(0.55f);
        Assert.Equal(0, anim.parentRect.childCount);
    }

    [Fact]
    public void AIUtilitiesPlaysTheShellSheetsRotatesOnRAndAddsClips()
    {
        AIUtilities ai = null;
        BootWith(() =>
        {
            ai = new GameObject("ai", typeof(AIUtilities), typeof(Animation)).GetComponent<AIUtilities>();
            ai._cowrySpriteSheet = Sheet(5);
            ai._spriteHolder = Enumerable.Range(0, 4).Select(i => new GameObject("holder" + i, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()).ToArray();
            ai._imageToAnimate = new GameObject("image", typeof(Image)).GetComponent<Image>();
        });
        // The test relies on seed 7 giving the same 0 and 1 draws from both generators, so the
        // faces computed here predict those of the throw.
        UnityEngine.Random.InitState(7);
        System.Random same = new System.Random(7);
        int[] faces = Enumerable.Range(0, 4).Select(i => same.Next(0, 2)).ToArray();
        ai.ThrowCowry();
        Engine.Run(0.5f);
        // A face of 1 is expected to end on sheet frame 4 and a face of 0 on frame 1, so of the
        // five frames only those two end a throw.
        for (int i = 0; i < 4; i++) Assert.Same(ai._cowrySpriteSheet[faces[i] == 1 ? 4 : 1], ai._spriteHolder[i].sprite);

        Engine.PressKey(KeyCode.R);
        Engine.Run(0.6f);
        Assert.Equal(30f, ai._imageToAnimate.rectTransform.localRotation.eulerAngles.z, 2);

        ai._CreateAnimation(ai.gameObject);
        AnimationClip clip = ai.GetComponent<Animation>().clips["test"];
        // The clip named test scales x from 1 up to 1.3 and back to 1, with keys at 0, 0.25 and
        // 0.5 seconds, as the y curve's times show.
        Assert.Equal(new[] { 1f, 1.3f, 1f }, clip.curves["localScale.x"].keys.Select(k => k.value));
        Assert.Equal(new[] { 0f, 0.25f, 0.5f }, clip.curves["localScale.y"].keys.Select(k => k.time));
        ai.Anim(ai.gameObject);
    }

    [Fact]
    public void ShareAndScreenshotReachTheDevice()
    {
        BootWith(() =>
        {
            new GameObject("share", typeof(ShareSceneController));
            new GameObject("shot", typeof(VoxelBusters.NativePlugins.Demo.Utility));
        });
        Engine.Call("ShareSceneController", "Share");
        Assert.Equal("Native Sharing Test", ShareBunch.GetInstance().lastSharedText);
        Engine.Run(0.1f);
        string expected = VoxelBusters.NativePlugins.Demo.Utility.GetScreenshotPath();
        Assert.True(File.Exists(expected));
    }

    [Fact]
    public void TheFacebookExampleMenusReachTheSdkAndHandleTheirResults()
    {
        Type[] menus = Scenes.FacebookMenus;
        Component[] added = new Component[3];
        BootWith(() =>
        {
            for (int i = 0; i < 3; i++) added[i] = new GameObject(menus[i].Name).AddComponent(menus[i]);
        });
        Func<Component, string> last = c => (string)c.GetType().GetProperty("LastResponse").GetValue(c);
        Func<Component, string> status = c => (string)c.GetType().GetProperty("Status").GetValue(c);

        // Init settles for 0.05 seconds before login, and the refresh click comes after login so
        // that its response carries an access token.
        FB.Init(null);
        Engine.Run(0.05f);
        FB.LogInWithReadPermissions(new[] { "public_profile" }, null);
        Engine.Click("Refresh Access Token");
        Engine.Run(0.1f);
        Assert.Contains("access_token", last(added[0]));

        Engine.Click("Log FB App Event");
        Engine.Run(0.1f);
        Assert.Equal("Logged FB.AppEvent", status(added[1]));
        Assert.Contains("fb_mobile_achievement_unlocked", FB.loggedEvents);
        // LogView's static events list is read by reflection from the Facebook assembly; its first
        // entry is expected to end with the app id.
        var log = (System.Collections.Generic.List<string>)typeof(FB).Assembly.GetType("Facebook.Unity.Example.LogView").GetField("events").GetValue(null);
        Assert.EndsWith(FB.AppId, log[0]);

        Engine.Click("Get App Link");
        Engine.Run(0.1f);
        Assert.StartsWith("Success Response", last(added[2]));
        // LastResponse is cleared between the two app-link clicks, so the second success can only
        // come from Fetch Deferred App Link.
        added[2].GetType().GetProperty("LastResponse").SetValue(added[2], null);
        Engine.Click("Fetch Deferred App Link");
        Engine.Run(0.1f);
        Assert.StartsWith("Success Response", last(added[2]));
        FB.LogOut();
    }
}
