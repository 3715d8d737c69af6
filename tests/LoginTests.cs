using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests
{
    [Fact]
    public void LoggingInKeepsTheUrlListAndLoadsTheSampleScene()
    {
        using var server = Play.Server();
        inputI.urls = "";
        Play.Run("Scenes/LoginScene", "type NameField demo", "type PassField demo", "click Login", "wait 3");
        Assert.Equal("http://127.0.0.1:8000/media/user_1/1_demo_model.obj\nhttp://127.0.0.1:8000/media/user_1/3_demo_model.obj\n", inputI.getA());
        Assert.NotNull(Play.Find("ObjGen"));
        Assert.Null(Play.Find("Login"));
        Assert.Empty(Engine.errors);
    }
}
