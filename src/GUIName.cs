/// <summary>
/// Names GUIManager finds panels by; the first panel found keeps its name.
/// </summary>
public enum GUIName
{
    AlertDialog,
    CameraSelectBox,
    ChooseTutorial,
    CompleteStepDialog,
    FinishDialog,
    GuideDialog,
    InfoStageDialog,
    QuestionBoard,
    ResetDialog,
    SettingBoard,
    SolutionBoard,
    Stage2Option
}
