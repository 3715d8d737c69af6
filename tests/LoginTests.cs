/*
 * LogIn runs LoginScene with the typed credentials, either with or without the local server that
 * Play.Server starts on the data folder. The tests then check inputI's URL list, which objects the
 * loaded scene holds, and where the atlas regions and downloaded models sit. inputI.urls is
 * static, so LogIn and Play.Sample reset it before each run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// log in, load the models
public class LoginTests
{
    static void LogIn(string password)
    {
        inputI.urls = "";
        // The final wait gives the login request and the scene load time to finish before any
        // assertion.
        Play.Run("Scenes/LoginScene", "type NameField demo", "type PassField " + password, "click Login", "wait 5");
    }

    [Fact]
    public void LoggingInKeepsTheUrlListAndLoadsTheSampleScene()
    {
        using var server = Play.Server();
        LogIn("demo");
        // One newline-terminated URL for each of the user's models, in order.
        Assert.Equal("http://127.0.0.1:8000/media/user_1/1_demo_model.obj\nhttp://127.0.0.1:8000/media/user_1/3_demo_model.obj\n", inputI.getUrls());
        Assert.NotNull(Play.Find("ObjGen"));
        // Login is gone and ObjGen exists, so the scene has been switched.
        Assert.Null(Play.Find("Login"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AWrongPasswordStillLoadsTheAtlasWithNoUserModels()
    {
        using var server = Play.Server();
        LogIn("wrong");
        Assert.Equal("", inputI.getUrls());
        AssertAtlasWithoutModels();
    }

    [Fact]
    public void WithNoServerLoggingInStillLoadsTheAtlas()
    {
        LogIn("demo");
        AssertAtlasWithoutModels();
    }

    static void AssertAtlasWithoutModels()
    {
        // Each of the four regions holds only its own mesh, so no model was attached.
        Assert.True(Play.Get<TESTOBJGEN>("ObjGen").startkey);
        var regions = Play.Find("AtlasBRAIN").transform;
        Assert.Equal(4, regions.childCount);
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(1, regions.GetChild(i).childCount));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void TheUserModelsHangGreenInsideTheirWhiteRegions()
    {
        using var server = Play.Server();
        LogIn("demo");
        Assert.Equal("2/2", Play.Get<Text>("Progress").text);
        var regions = Play.Find("AtlasBRAIN").transform;
        Assert.Equal(new[] { "1_Precentral_L", "2_Precentral_R", "3_Frontal_Sup_2_L", "4_Frontal_Sup_2_R" }, Enumerable.Range(0, 4).Select(i => regions.GetChild(i).name));
        for (var i = 0; i < 4; i++)
        {
            var region = regions.GetChild(i);
            var mesh = region.GetChild(0).gameObject;
            // Every region is scaled to 0.01 in world space.
            Assert.Equal(0.01f, region.lossyScale.x, 5);
            Assert.Equal("Player", mesh.tag);
            Assert.NotNull(mesh.GetComponent<BoxCollider>());
            Assert.NotNull(mesh.GetComponent<ObjectClick>());
            Assert.Equal(Color.white, mesh.GetComponent<MeshRenderer>().material.color);
        }
        foreach (var (model, region) in new[] { ("1_demo_model.obj", 0), ("3_demo_model.obj", 2) })
        {
            // A model becomes the region's second child. The number before the underscore matches
            // the region's own prefix: 1_ goes to child 0 and 3_ to child 2.
            var loaded = regions.GetChild(region).GetChild(1);
            Assert.Equal(model, loaded.name);
            Assert.Equal(Color.green, loaded.GetChild(0).GetComponent<MeshRenderer>().material.color);
            Play.Near(Viewer.GetCenterPosition(regions.GetChild(region).GetChild(0)), Viewer.GetCenterPosition(loaded));
        }
        Assert.Empty(Engine.errors);

        // One URL is missing on the server. The scene must still finish, attach the model that
        // exists and log no error.
        inputI.urls = "http://127.0.0.1:8000/media/user_1/1_demo_model.obj\nhttp://127.0.0.1:8000/media/user_1/gone.obj\n";
        Play.Run("Scenes/SampleScene", "wait 5");
        Assert.True(Play.Get<TESTOBJGEN>("ObjGen").startkey);
        Assert.Equal("1_demo_model.obj", Play.Find("AtlasBRAIN").transform.GetChild(0).GetChild(1).name);
        Assert.Empty(Engine.errors);
    }
}
