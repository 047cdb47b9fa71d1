using System;
using UnityEngine;

/// <summary>
/// Panel handler that tells listeners whether the trainee chose the tutorial, then hides the choice
/// panel.
/// </summary>
public class ChooseTutorial : MonoBehaviour
{
    public event Action OnUseTutorial;
    public event Action OnIgnoreTutorial;

    public ChooseTutorial()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void UseTutorialStage1()
    {
        // The panel is hidden even when no listener is subscribed.
        if (OnUseTutorial != null)
        {
            OnUseTutorial();
        }
        GUIManager.HideGUI(GUIName.ChooseTutorial);
    }

    public void IgnoreTutorialStage1()
    {
        if (OnIgnoreTutorial != null)
        {
            OnIgnoreTutorial();
        }
        GUIManager.HideGUI(GUIName.ChooseTutorial);
    }
}
