using NoVR.GUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuChooseStageTests : GameTest
{
    MenuChooseStage BuildMenu()
    {
        var menu = Add<MenuChooseStage>("Menu");
        menu.listStage = new GameObject[3];
        string[] names = { "Ver1Stage1", "Ver1Stage2", "Ver2Stage1" };
        for (int i = 0; i < 3; i++)
        {
            menu.listStage[i] = new GameObject(names[i]);
            menu.listStage[i].SetActive(i == 0);
        }
        menu.loading = new GameObject("Loading");
        menu.loading.SetActive(false);
        return menu;
    }

    [Fact]
    public void CarouselWrapsLoadsShownStageAndRemembersIt()
    {
        string loaded = null;
        SceneManager.sceneBuilder = n => loaded = n;
        MenuChooseStage menu = BuildMenu();
        Frames(1);
        menu.BackController();
        Assert.True(menu.listStage[2].activeSelf);
        Assert.False(menu.listStage[0].activeSelf);
        menu.NextController();
        menu.NextController();
        Assert.True(menu.listStage[1].activeSelf);

        menu.ChangeScene();
        Assert.True(menu.loading.activeSelf);
        Frames(2);
        Assert.Equal("Ver1Stage2", loaded);
        Assert.Equal("Ver1Stage2", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt("SceneIndex"));

        // Back on the menu, the last stage chosen is shown; quitting forgets it.
        menu = BuildMenu();
        Frames(1);
        Assert.True(menu.listStage[1].activeSelf);
        Assert.False(menu.listStage[0].activeSelf);
        Application.Quit();
        Assert.Equal(0, PlayerPrefs.GetInt("SceneIndex"));
        SceneManager.sceneBuilder = null;
    }
}
