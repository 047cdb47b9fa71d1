/*
 * Drives the menu, stage button bar, finish panel, HUD and view-mode components and checks which
 * panels are shown, which scene name is requested and whether a quit is requested. The constructor
 * registers three build scenes and replaces the scene builder with a delegate that records the
 * requested name in the loaded field. Each test reads the requested scene from that field after a
 * Frames(1) step, having first checked that the loading object came on at once.
 */
using System.Linq;
using GardeLin;
using NoVR.GUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;

public class VrMenuTests : GameTest
{
    /// <summary>
    /// Last name given to the scene builder; a test sets it back to null when it needs to see a new
    /// request.
    /// </summary>
    string loaded;

    public VrMenuTests()
    {
        // Registered on each test instance, since xUnit constructs the class anew for every Fact.
        SceneManager.buildScenes.AddRange(new[] { "Menu", "ChooseStage", "Ver1Stage1" });
        SceneManager.sceneBuilder = n => loaded = n;
    }

    /// <summary>
    /// Builds an inactive GUIComponent named after its GUIName and with nameGUI set to it; the
    /// button bar test then expects bar actions to switch these panels on.
    /// </summary>
    static GUIComponent Panel(GUIName name)
    {
        var panel = Add<GUIComponent>(name.ToString(), false);
        panel.nameGUI = name;
        return panel;
    }

    [Fact]
    public void MainMenuOpensContentAndSettingsAndStageCarouselLoadsTheShownStage()
    {
        // Created inactive so that OpenSettingBoard can only be seen working through activation.
        var board = Add<ActiveSettingBoard>("SettingBoard", false);
        board.nameGUI = GUIName.SettingBoard;
        var listMenu = Add<Animator>("ListMenu");
        // Starting true lets the test see opening content clear the flag and going back set it
        // again.
        listMenu.SetBool("isActive", true);
        var menu = Add<ActiveMainMenu>("MainMenu", false);
        menu.listMenu = listMenu.gameObject;
        var stages = Add<ActiveSelectStageMenu>("StageMenu", false);
        stages.listMenu = listMenu.gameObject;
        stages.loading = new GameObject("Loading");
        stages.loading.SetActive(false);
        // Three carousel images; only the first is left shown, so index 0 is the current stage.
        stages.sceneImg = new[] { "Ver1Stage1", "Ver1Stage2", "Ver2Stage1" }.Select(n => new GameObject(n).AddComponent<Image>()).ToArray();
        stages.sceneImg[1].gameObject.SetActive(false);
        stages.sceneImg[2].gameObject.SetActive(false);
        menu.gameObject.SetActive(true);

        // Opening the stage menu is expected to clear isActive on the list menu and to activate
        // the stage menu.
        menu.ActiveMenuContent(stages.gameObject);
        Assert.False(listMenu.GetBool("isActive"));
        Assert.True(stages.gameObject.activeSelf);
        // Back from the first image wraps round to the last: image 2 shows and image 0 hides.
        stages.BackController();
        Assert.True(stages.sceneImg[2].gameObject.activeSelf && !stages.sceneImg[0].gameObject.activeSelf);
        // Two Next steps go 2 → 0 → 1, so Ver1Stage2 is the shown image when the load is requested
        // further down.
        stages.NextController();
        stages.NextController();
        // BackMainMenu is expected to set isActive again and deactivate the stage menu.
        stages.BackMainMenu();
        Assert.True(listMenu.GetBool("isActive"));
        Assert.False(stages.gameObject.activeSelf);

        menu.OpenSettingBoard();
        // The board must be active and the LargeBoardControl singleton must report itself active.
        Assert.True(board.gameObject.activeSelf && LargeBoardControl.Instance.IsActive());

        // BackMainMenu switched the stage menu off, so it is turned back on before loading.
        stages.gameObject.SetActive(true);
        // The loading object shows at once; the name reaches the builder only after one frame.
        stages.LoadSelectedScene();
        Assert.True(stages.loading.activeSelf);
        Frames(1);
        Assert.Equal("Ver1Stage2", loaded);
        menu.QuitApp();
        Assert.True(Application.isQuitRequested);
    }

    [Fact]
    public void StageButtonBarOpensDialogsReloadsAndGoesBackToTheMenu()
    {
        // The setting config is initialised before the bar uses it.
        SettingConfig.Instance.Init();
        // Makes Ver1Stage1 the current scene, which ReloadAction is then expected to request
        // again.
        SceneManager.LoadNow("Ver1Stage1");
        GUIComponent board = Panel(GUIName.SettingBoard), info = Panel(GUIName.InfoStageDialog), cameras = Panel(GUIName.CameraSelectBox), option = Panel(GUIName.Stage2Option);
        // Starts active so that ExitStage2Option can be seen closing it.
        option.gameObject.SetActive(true);
        var bar = Add<ActiveButtonManager>("ButtonBar");
        bar.loading = new GameObject("Loading");
        bar.loading.SetActive(false);
        bar.Setting();
        bar.ActiveInfo();
        bar.ActiveEyeBroadash();
        Assert.True(board.gameObject.activeSelf && info.gameObject.activeSelf && cameras.gameObject.activeSelf);
        bar.QuitInfo();
        bar.ExitStage2Option();
        Assert.False(info.gameObject.activeSelf || option.gameObject.activeSelf);
        // The language is passed as a string and must end up as SystemLanguage.English on the
        // MenuManager singleton.
        bar.SetLangguage("English");
        Assert.Equal(SystemLanguage.English, MenuManager.Instance.currentLangguage);

        bar.ReloadAction();
        Assert.True(bar.loading.activeSelf);
        Frames(1);
        Assert.Equal("Ver1Stage1", loaded);
        // Reloading also stores the reloaded scene name under the ReloadSence PlayerPrefs key.
        Assert.Equal("Ver1Stage1", PlayerPrefs.GetString("ReloadSence"));
        // A new bar is added for each further action.
        bar = Add<ActiveButtonManager>("ButtonBar");
        bar.LoadSceneMenu();
        Frames(1);
        Assert.Equal("Menu", loaded);
        bar = Add<ActiveButtonManager>("ButtonBar");
        bar.QuitApp();
        Assert.True(Application.isQuitRequested);
    }

    [Fact]
    public void FinishPanelAndHudRetryTheStageOrGoBackToTheMenu()
    {
        SceneManager.LoadNow("Ver1Stage1");
        var finish = Add<FinishPanelNavigation>("FinishDialog");
        finish.loading = new GameObject("Loading");
        finish.loading.SetActive(false);
        // Found in the scene by its name, this object is expected to be deactivated by the finish
        // panel's reload.
        GameObject helper = new GameObject("CheckSelectOption");
        finish.ReloadAction();
        Assert.True(finish.loading.activeSelf);
        Assert.False(helper.activeSelf);
        Frames(1);
        Assert.Equal("Ver1Stage1", loaded);

        var hud = Add<NavigationGUIControl>("HUD");
        // The HUD gets no loading field; an object named loading is placed in the scene instead.
        new GameObject("loading");
        hud.ReloadAction();
        Frames(1);
        Assert.Equal("Ver1Stage1", PlayerPrefs.GetString("ReloadSence"));
        // Cleared so the Menu assertion that follows can only pass on a new request.
        loaded = null;
        Add<NavigationGUIControl>("HUD").BackMenu();
        Frames(1);
        Assert.Equal("Menu", loaded);
        Add<FinishPanelNavigation>("FinishDialog").BackMenu();
        Frames(1);
        Assert.Equal("Menu", loaded);
    }

    [Fact]
    public void ViewModeLoadsCardboardOrFlatThenTheNextScene()
    {
        // Kept across scene loads so the camera checks after the view switch still find the rig.
        var rig = new GameObject("Rig");
        Object.DontDestroyOnLoad(rig);
        Camera eye = new GameObject("Eye").AddComponent<Camera>(), hud = new GameObject("HudCamera").AddComponent<Camera>();
        eye.transform.SetParent(rig.transform);
        hud.transform.SetParent(rig.transform);
        // The HUD camera renders to no eye; the test expects the 2D switch to leave its pose
        // alone.
        hud.stereoTargetEye = StereoTargetEyeMask.None;
        // Both cameras start offset and the eye is tilted, so a reset of the eye alone shows in
        // the asserts.
        eye.transform.localPosition = hud.transform.localPosition = new Vector3(0, 0.1f, 0.05f);
        eye.transform.localRotation = Quaternion.Euler(10, 20, 0);

        // Choosing VR must load the cardboard device, enable XR and request ChooseStage after one
        // frame.
        Add<ChoiceViewMode>("ViewMode").ClickToSwitchVR();
        Frames(1);
        Assert.Equal("cardboard", XRSettings.loadedDeviceName);
        Assert.True(XRSettings.enabled);
        Assert.Equal("ChooseStage", loaded);

        // Choosing 2D must unload the device, disable XR and zero the eye's local pose, while the
        // HUD camera keeps its offset.
        Add<ChoiceViewMode>("ViewMode").ClickToSwitch2D();
        Frames(1);
        Assert.Equal("", XRSettings.loadedDeviceName);
        Assert.False(XRSettings.enabled);
        Assert.Equal(Vector3.zero, eye.transform.localPosition);
        Assert.Equal(Quaternion.identity, eye.transform.localRotation);
        Assert.Equal(new Vector3(0, 0.1f, 0.05f), hud.transform.localPosition);
    }
}
