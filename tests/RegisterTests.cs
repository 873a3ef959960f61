using UnityEngine;
using Xunit;

public class RegisterTests : GameTest
{
    [Fact]
    public void FirstLaunchRegistersTheTypedName()
    {
        Assert.True(D.Find("RegistryPanel") != null);
        Do("type NameField Ann", "click Register");
        Assert.Equal("Ann", PlayerPrefs.GetString(DataString.USERNAME));
        NoScriptErrors();
    }
}
