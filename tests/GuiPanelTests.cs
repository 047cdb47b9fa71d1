using NoVR.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class GuiPanelTests : GameTest
{
    static GUIComponent Panel(GUIName name)
    {
        var panel = Add<GUIComponent>(name.ToString(), false);
        panel.nameGUI = name;
        return panel;
    }

    class CountingPanel : GUIControl
    {
        public int inits;
        public override GUIName NameGUI { get { return GUIName.QuestionBoard; } }
        public override void Init() { inits++; }
    }

    class AskingAtStart : MonoBehaviour
    {
        public int initsSeen = -1;
        void Start() { initsSeen = ((CountingPanel)GUIManager.GetGUI(GUIName.QuestionBoard)).inits; }
    }

    [Fact]
    public void StageAndHudShowAndHidePanelsByName()
    {
        GUIComponent alert = Panel(GUIName.AlertDialog), solution = Panel(GUIName.SolutionBoard), finish = Panel(GUIName.FinishDialog);
        var hud = Add<NavigationGUIControl>("HUD");
        GUIManager.ShowGUI(GUIName.AlertDialog);
        Assert.True(alert.gameObject.activeSelf && GUIManager.IsGUIActive(GUIName.AlertDialog));
        GUIManager.HideGUI(GUIName.AlertDialog);
        Assert.False(GUIManager.IsGUIActive(GUIName.AlertDialog));
        hud.ShowPanel(finish.gameObject);
        Assert.True(GUIManager.IsGUIActive(GUIName.FinishDialog));
        hud.HidePanel(finish.gameObject);
        Assert.False(finish.gameObject.activeSelf);
        hud.ShowSolution(true);
        Assert.True(solution.gameObject.activeSelf);
        hud.ShowSolution(false);
        Assert.False(solution.gameObject.activeSelf);

        // The arrow button slides the button bar: a flipped arrow shows it, a plain one hides it.
        Animator arrow = Add<Animator>("Arrow"), bar = Add<Animator>("ButtonBar");
        arrow.transform.localScale = new Vector3(-1, 1, 1);
        EventSystem.current.SetSelectedGameObject(arrow.gameObject);
        hud.OpenButtonPanel(bar.gameObject);
        Assert.True(arrow.GetBool("IsShow") && bar.GetBool("IsShow"));
        arrow.transform.localScale = Vector3.one;
        hud.OpenButtonPanel(bar.gameObject);
        Assert.False(arrow.GetBool("IsShow") || bar.GetBool("IsShow"));
    }

    [Fact]
    public void ChoosePanelsRaiseTheAnswerThenHide()
    {
        GUIComponent panel = Panel(GUIName.ChooseTutorial);
        var choose = Add<ChoosePanelSetting>("ChoosePanel");
        var tutorial = Add<ChooseTutorial>("Tutorial");
        string said = "";
        choose.OnOK += () => said += "ok " + panel.gameObject.activeSelf + " ";
        choose.OnCancel += () => said += "cancel ";
        tutorial.OnUseTutorial += () => said += "use ";
        tutorial.OnIgnoreTutorial += () => said += "ignore ";
        System.Action[] answers = { choose.ChooseOK, choose.ChooseCancel, tutorial.UseTutorialStage1, tutorial.IgnoreTutorialStage1, () => choose.ShowChoosePanel(false) };
        foreach (System.Action answer in answers)
        {
            choose.ShowChoosePanel(true);
            Assert.True(GUIManager.IsGUIActive(GUIName.ChooseTutorial));
            answer();
            Assert.False(GUIManager.IsGUIActive(GUIName.ChooseTutorial));
        }
        Assert.Equal("ok True cancel use ignore ", said);
    }

    [Fact]
    public void InactivePanelsAreFoundAndInitedOnceBeforeStart()
    {
        var panel = Add<CountingPanel>("QuestionBoard", false);
        var asker = Add<AskingAtStart>("QuestionRaycat");
        Frames(1);
        Assert.Equal(1, asker.initsSeen);
        GUIManager.ShowGUI(GUIName.QuestionBoard);
        GUIManager.ShowGUI(GUIName.QuestionBoard);
        GUIManager.CleanGUIManager();
        GUIManager.HideGUI(GUIName.QuestionBoard);
        Assert.Equal(1, panel.inits);

        // The state read is the panel's own, whoever changed it.
        panel.gameObject.SetActive(true);
        Assert.True(GUIManager.IsGUIActive(GUIName.QuestionBoard));
        panel.gameObject.SetActive(false);
        Assert.False(GUIManager.IsGUIActive(GUIName.QuestionBoard));

        // A name the scene lacks is ignored.
        GUIManager.ShowGUI(GUIName.ResetDialog);
        Assert.Null(GUIManager.GetGUI(GUIName.ResetDialog));
        Assert.False(GUIManager.IsGUIActive(GUIName.ResetDialog));

        // After a scene load the new scene's panel answers.
        CountingPanel next = null;
        SceneManager.sceneBuilder = n => next = Add<CountingPanel>("QuestionBoard", false);
        SceneManager.LoadNow("Stage");
        GUIManager.ShowGUI(GUIName.QuestionBoard);
        Assert.True(next.gameObject.activeSelf);
        Assert.Equal(1, next.inits);
    }

    [Fact]
    public void SettingBoardShowsTheLargeBoardWhileOpen()
    {
        // A stage with no large board still gets an answer.
        Assert.False(LargeBoardControl.Instance.IsActive());
        EngineLoop.Reset();

        var board = Add<ActiveSettingBoard>("SettingBoard", false);
        board.nameGUI = GUIName.SettingBoard;
        var glass = Add<LargeBoardControl>("EntranceBoard");
        glass.largeBoard = new GameObject("Glass");
        glass.largeBoard.SetActive(false);
        GUIManager.ShowGUI(GUIName.SettingBoard);
        Assert.True(board.gameObject.activeSelf && glass.largeBoard.activeSelf);
        Assert.True(LargeBoardControl.Instance.IsActive());
        GUIManager.HideGUI(GUIName.SettingBoard);
        Assert.False(board.gameObject.activeSelf || glass.largeBoard.activeSelf);
        Assert.False(LargeBoardControl.Instance.IsActive());
    }
}
