/*
 * Covers parts of the game the other test files leave out. The first test is a scripted run
 * through the URL button, the tutorial scene and back, and a tap on a legacy card. The rest work
 * on the engine directly with no Device: they reset it, build objects or load a scene or prefab
 * themselves and read the results, for the ES2 writer and reader, the tutorial's safe-area panel
 * and the gacha animation canvas.
 */
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[Collection("host")]
public class PartsTests
{
    readonly ServerFixture _server;
    // Loads the game's assembly (its ES2 types and scene classes), as the host does.
    public PartsTests(ServerFixture server) { _server = server; _ = typeof(TutorialManager).Assembly; }

    [Fact]
    public void UrlSceneChangeAndLegacyCardButtonsDoWhatTheySay()
    {
        var device = new Device(_server);
        // Opens the store link, the tutorial and back, then the normal gallery, whose legacy
        // _imageNurie card opens a picture.
        string output = device.Run("wait 5\nclick BtnJumpURL\nclick _btnTutorial\nwait 1\nshow\nclick _btnBack\nwait 1\nshow\n"
            + "click _btnStartNormal\nwait 4\nshow\nclick _imageNurie\nwait 4\ntap blockParts6\nwait 1\n", debug: true);
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.example.nuriepuzzle", output);
        // Everything from the tutorial's dump to the end of the output.
        string tutorial = output.Substring(output.IndexOf("== CanvasTutorial"));
        Assert.Contains("[button] _btnBack", tutorial);
        Assert.Contains("[button] _btnStartNormal", tutorial);
        Assert.Contains("\"nurie_2\"", tutorial);
        // The second legacy card (gallery 1, picture 2) opens the Game on picture 2, not the last one.
        Assert.NotNull(device.File("gameDataRoot/game/nurie2/allBlockPartsColor2"));
        Assert.DoesNotContain("[Exception]", device.LastErrors);
    }

    // The README's example.
    [Fact]
    public void Es2UserTypesRoundTripTheirValues()
    {
        // Starts from an empty engine so only the objects built here exist.
        Engine.Reset();
        var rect = new GameObject("Panel").AddComponent<RectTransform>();
        // Flags and values differ from the defaults so the read-back checks can tell them apart.
        rect.hideFlags = HideFlags.DontSave;
        var line = new GameObject("Line").AddComponent<LineRenderer>();
        line.positionCount = 2;
        line.SetPositions(new[] { Vector3.zero, new Vector3(3, 4, 0) });
        line.startWidth = 0.5f;
        var canvasRenderer = new GameObject("Cr").AddComponent<CanvasRenderer>();
        canvasRenderer.hideFlags = HideFlags.HideInHierarchy;
        var text = new GameObject("Label").AddComponent<Text>();
        text.alignment = TextAnchor.UpperRight;
        text.fontStyle = FontStyle.Bold;
        var tex = new Texture2D(3, 2, TextureFormat.RGB24, false);
        // The last pixel of the 3×2 texture.
        tex.SetPixel(2, 1, Color.red);

        var stream = new MemoryStream();
        using (var writer = new ES2Writer(stream))
        {
            // Five objects in this order, which the reads below must follow.
            writer.Write(rect); writer.Write(line); writer.Write(canvasRenderer); writer.Write(text); writer.Write(tex);
        }
        // Clearing the engine between writing and reading means the checks see only what the
        // reader builds from the stream.
        Engine.Reset();
        // Rewinds past everything just written.
        stream.Position = 0;
        using var reader = new ES2Reader(stream);
        Assert.Equal(HideFlags.DontSave, reader.Read<RectTransform>().hideFlags);
        LineRenderer line2 = reader.Read<LineRenderer>();
        Assert.Equal(0.5f, line2.startWidth);
        Assert.Equal(new Vector3(3, 4, 0), line2.GetPosition(1));
        Assert.Equal(HideFlags.HideInHierarchy, reader.Read<CanvasRenderer>().hideFlags);
        Text text2 = reader.Read<Text>();
        Assert.Equal(TextAnchor.UpperRight, text2.alignment);
        Assert.Equal(FontStyle.Bold, text2.fontStyle);
        Texture2D tex2 = reader.Read<Texture2D>();
        // Width, height and format are compared as one tuple.
        Assert.Equal((3, 2, TextureFormat.RGB24), (tex2.width, tex2.height, tex2.format));
        Assert.Equal(Color.red, tex2.GetPixel(2, 1));
    }

    [Fact]
    public void TheTutorialSafeAreaPanelTakesTheNotchedSafeAreaAsAnchors()
    {
        Engine.Reset();
        // A 1080×1920 screen minus 96 pixels at the bottom and at the top: 96 / 1920 = 0.05 and
        // (96 + 1728) / 1920 = 0.95.
        Screen.safeArea = new Rect(0, 96, 1080, 1728);
        try
        {
            Assets.Build(File.ReadAllText(Path.Combine(ServerFixture.Root, "host/scenes/Tutorial.scene")), false);
            // One step runs the scene's scripts so the anchors are set before they are read.
            Engine.Step(0.1f);
            var panel = (RectTransform)GameObject.Find("CanvasTutorial/SafeArea").transform;
            Assert.Equal(new Vector2(0, 0.05f), panel.anchorMin);
            Assert.Equal(new Vector2(1, 0.95f), panel.anchorMax);
        }
        finally { Screen.safeArea = new Rect(0, 0, 1080, 1920); Engine.Reset(); }
    }

    [Fact]
    public void TheGachaAnimeCanvasInstantiatesItsSpriteStudioAnimationUnderItsControlObject()
    {
        Engine.Reset();
        // Resources.Load reads from the game's source Resources folder.
        Assets.ResourcesDir = Path.Combine(ServerFixture.Root, "src/Resources");
        new GameObject("GachaManager").AddComponent<GachaManager>();
        var canvas = Object.Instantiate(Resources.Load<GameObject>("Gacha/CanvasGachaPlayAnime"));
        Engine.Step(0.1f);
        Transform control = canvas.transform.Find("GachaAnime_Control");
        var root = control.Find("GachaAnime").GetComponent<Script_SpriteStudio_Root>();
        // The root's control object is the GachaAnime_Control it sits under.
        Assert.Same(control.gameObject, root.InstanceGameObjectControl);
        // The root and the control prefab share one draw manager, which must exist.
        Assert.Same(control.GetComponent<Script_SpriteStudio_ControlPrefab>().InstanceManagerDraw, root.InstanceManagerDraw);
        Assert.NotNull(root.InstanceManagerDraw);
        // Clears the engine so later tests start empty.
        Engine.Reset();
    }
}
