/*
 * Runs a stage in which the excavator can fall. It lets the machine drive only while both forward
 * controls are held. Once Excavator reports a fall, it shows an alert, fades a full-screen image
 * in, puts the machine back at a fixed point and rotation, fades out and shows the solution board.
 * When the goal is reached, one board object is hidden and another is shown. Two timers drive the
 * fall sequence: timeDim starts the fade and time triggers the reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Safety5Controller : MonoBehaviour
{
    public GameObject broadDrop;
    public GameObject broadFake;
    public GameObject Yumbo;
    private bool showAlert = false;
    private bool m_IsFading;
    private bool isDim;
    private bool isClear;
    public CheckGotoGoal checkGotoScript;
    public Excavator exScript;
    private float time;
    private float timeDim;
    private Vector3 dropPos;
    [SerializeField]
    private Color m_FadeColor;
    [SerializeField]
    private Image m_FadeImage;
    [SerializeField]
    private Color m_FadeOutColor;
    private Coroutine dim;

    public Safety5Controller()
    {

    }

    void Awake()
    {
        // The setting singletons are initialised here only when the scene holds no
        // ConfigControllerSetting. The input manager is initialised in either case.
        ConfigControllerSetting[] configControllers = FindObjectsOfType<ConfigControllerSetting>();
        if (configControllers.Length == 0)
        {
            SettingConfig.Instance.Init();
            ConfigControllerSetting.Instance.Init();
        }
        InControl.InControlManager.Instance.Init();
    }

    // Start is called before the first frame update
    void Start()
    {
        TextManager.SetText(DynamicTextName.Guide, "ver2.stage1.message.goto_forward");
        TextManager.SetText(DynamicTextName.InfoState, "ver2.stage1.message.goto_forward");
        // This is the same colour with zero alpha, so fading between the two changes only
        // transparency.
        m_FadeOutColor = new Color(m_FadeColor.r, m_FadeColor.g, m_FadeColor.b, 0.0f);
        dropPos = new Vector3(138.11f, 30.33f, -149.14f);
    }

    // Update is called once per frame
    void Update()
    {
        if (checkGotoScript.isGotoGoal)
        {
            broadDrop.SetActive(false);
            broadFake.SetActive(true);
        }
        if (exScript.IsYumboFalling())
        {
            if (!showAlert)
            {
                TextManager.SetText(DynamicTextName.Guide, "message.YumboFalling");
                showAlert = true;
            }
            if (!isDim)
            {
                // Trace: the fade to opaque starts 2 s into the fall and lasts 2.5 s. It is full
                // just as time passes 4.5 s and the machine is moved back.
                timeDim += Time.deltaTime;
                if (timeDim > 2f)
                {
                    dim = StartCoroutine(BeginFade(m_FadeOutColor, m_FadeColor, 2.5f));
                    isDim = true;
                }
            }
            time += Time.deltaTime;
            if (time > 4.5)
            {
                Yumbo.transform.position = dropPos;
                Yumbo.transform.rotation = Quaternion.identity;
            }
        }
        else if (exScript.isPressForLeft && exScript.isPressForRight)
        {
            exScript.CanGoing = true;
        }
        else
        {
            exScript.CanGoing = false;
        }

        // time only grows while falling, so this runs once per 4.5 s of falling. isClear limits
        // the fade back to the first pass. The solution board is shown again on each pass, because
        // time is reset to 0.
        if (time > 4.5)
        {
            if (!isClear)
            {
                StopCoroutine(dim);
                StartCoroutine(BeginFade(m_FadeColor, m_FadeOutColor, 2f));
                isClear = true;
            }
            TextManager.SetText(DynamicTextName.SolutionContent, "safetysim.stage5.solution");
            GUIManager.ShowGUI(GUIName.SolutionBoard);
            time = 0;
        }
    }

    private IEnumerator BeginFade(Color startCol, Color endCol, float duration)
    {
        m_FadeImage.enabled = true;
        m_IsFading = true;
        float timer = 0;

        while (timer <= duration)
        {
            // Example: with duration 2, the image is half way between the colours when timer
            // reaches 1.
            m_FadeImage.color = Color.Lerp(startCol, endCol, timer / duration);

            timer += Time.deltaTime;

            yield return null;
        }

        m_IsFading = false;
    }
}
