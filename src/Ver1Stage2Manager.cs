/*
 * Runs the terrain-flattening stage without step objects. Update points an arrow from the
 * excavator toward the target until the arrow is within 5 units of it, then switches the guide
 * text. Every 50th frame it counts how many vertices of a generated plane mesh have terrain within
 * 10 units along the plane's normal, using raycasts, and turns that count into a percentage. Once
 * more than 10 seconds have passed and the percentage reaches PERCENT_COMPLETE, it posts the
 * success result and disables itself. Falling posts a failure result after 3 seconds of falling
 * frames.
 */
using UnityEngine;
using InControl;

public class Ver1Stage2Manager : MonoBehaviour
{
    public GameObject yumbo;
    public GameObject target;
    public GameObject arrow;
    public GameObject checkSelectOption;
    public GeneratePlaneMesh planeMeshScript;
    [HideInInspector]
    public bool isChangeText;
    [HideInInspector]
    public bool isCheckStage2Option;
    private MeshFilter meshTerrain;
    private Matrix4x4 localToWorld;
    private Vector3 normalVec;
    public float PERCENT_COMPLETE = 100;
    /// <summary>
    /// Interval in frames: percent is recomputed only on frames whose count is a multiple of 50.
    /// </summary>
    private const int TimeUpdate = 50;
    private float startTime;
    private float percent_process;
    private float timeWaitting;
    private int frameCount;
    private int percent;
    private int countColl;
    private YumboColliderScript YCScript;
    private Excavator exScript;

    private void Awake()
    {
        var configControllers = FindObjectsOfType<ConfigControllerSetting>();
        if (configControllers.Length == 0)
        {
            SettingConfig.Instance.Init();
            ConfigControllerSetting.Instance.Init();
            HightScoreManager.Instance.Init();
        }
        InControlManager.Instance.Init();
    }

    private void Start()
    {
        meshTerrain = planeMeshScript.gameObject.GetComponent<MeshFilter>();
        // The normal and localToWorld are computed once here, and CalculatePercentProcess reuses
        // both. A plane that moves after Start is still measured with these values.
        CalculateNormalVector();

        TextManager.SetText(DynamicTextName.Guide, "stage1.go_forward");
        TextManager.SetText(DynamicTextName.InfoState, "stage2.infodetail.flatten_terrain");

        YCScript = yumbo.GetComponent<YumboColliderScript>();
        exScript = yumbo.GetComponent<Excavator>();

        arrow.SetActive(true);
    }

    private void Update()
    {
        CheckYumboFalling();

        startTime += Time.deltaTime;
        // Distance is measured from the arrow, not the excavator, to the target. Within 5 units
        // the arrow is hidden, and isChangeText makes the guide text swap happen once.
        if (Vector3.Magnitude(arrow.transform.position - target.transform.position) > 5)
        {
            LookAtDiggingArea();
        }
        else
        {
            arrow.SetActive(false);
            if (!isChangeText)
            {
                TextManager.SetText(DynamicTextName.Guide, "stage2.flatten_terrain");
                isChangeText = true;
            }
        }

        frameCount++;

        if (frameCount % TimeUpdate == 0)
        {
            CalculatePercentProcess();

            if (checkSuccess())
            {
                ShowFinishNotify();
                // Disabling the component stops Update, so success is posted once. The option
                // panel is then looked up by name and hidden if found.
                enabled = false;

                GameObject selectOption = GameObject.Find("CheckSelectOption");

                if(selectOption != null)
                {
                    selectOption.SetActive(false);
                }
            }

        }
    }

    private bool checkSuccess()
    {
        // Success is never reported during the first 10 seconds of summed frame time. After that,
        // each check also writes the percent text.
        if (startTime > 10)
        {
            TextManager.SetText(DynamicTextName.Percent, percent.ToString() + "%");

            if (percent >= PERCENT_COMPLETE) return true;
            else return false;
        }
        else return false;
    }

    private void LookAtDiggingArea()
    {
        var relativePos = target.transform.position - yumbo.transform.position;
        // LookRotation faces along the excavator-to-target direction. A fixed Euler offset is then
        // composed onto it before it is applied to the arrow.
        var newRotation = Quaternion.LookRotation(relativePos);
        newRotation *= Quaternion.Euler(90, 0, 180);
        arrow.transform.rotation = newRotation;
    }

    private void CalculateNormalVector()
    {
        localToWorld = planeMeshScript.gameObject.transform.localToWorldMatrix;

        // Three mesh vertices are moved to world space, and two edge vectors from v1 are crossed
        // to give the plane's unit normal. The operand order of the cross product sets which way
        // the normal points.
        var v1 = localToWorld.MultiplyPoint3x4(meshTerrain.mesh.vertices[5]);
        var v2 = localToWorld.MultiplyPoint3x4(meshTerrain.mesh.vertices[20]);
        var v3 = localToWorld.MultiplyPoint3x4(meshTerrain.mesh.vertices[3]);

        normalVec = Vector3.Cross(v3 - v1, v2 - v1).normalized;
    }

    private void CalculatePercentProcess()
    {
        // tinh do cao terrain
        foreach (Vector3 vertice in meshTerrain.mesh.vertices)
        {
            var vertice_global = localToWorld.MultiplyPoint3x4(vertice);
            var vertice_local_only = new Vector3(vertice_global.x, vertice_global.y, 0);

            Ray rayTop_Orgin = new Ray(vertice_global, normalVec);
            RaycastHit hit;

            // Each vertex casts a ray of length 10 along the normal, limited to the Terrain layer.
            // A hit counts only if the collider also carries the Terrain tag.
            if (Physics.Raycast(rayTop_Orgin, out hit, 10, LayerMask.GetMask("Terrain")))
            {
                if (hit.collider.gameObject.tag == "Terrain")
                {
                    countColl++;
                }
            }
        }
        // percent is the truncated share of vertices with no terrain hit, raised by a tiered
        // offset. With 1000 vertices, 400 hits give 0.4, then 60, which is in the over-50 tier and
        // becomes 66. 150 hits give 85, plus 3 is 88. No hits give 100, plus 3 is 103, which is
        // clamped to 100.
        percent_process = (float)countColl / (float)meshTerrain.mesh.vertexCount;
        percent = 100 - (int)(percent_process * 100);

        if (percent > 80)
        {
            percent += 3;

            //compensation
            if (percent > 100) percent = 100;
        }
        else if (percent > 50) percent += 6;
        else if (percent > 30) percent += 3;

        // countColl builds up across the loop, so it is reset here before the next measurement.
        countColl = 0;
    }

    private void ShowFinishNotify()
    {
        SetFinishBoxTitle();

        exScript.canWorking = false;

        TextManager.SetText(DynamicTextName.Guide, "message.FinishTutorial");
        // This stage writes the dump total into the collision row, whose title SetFinishBoxTitle
        // sets to the dumps key.
        TextManager.SetText(DynamicTextName.NumberCollision, YCScript.totalDump.ToString());

        this.PostEvent(EventID.FinishedNotify, true);
    }

    private void CheckYumboFalling()
    {
        if (!exScript.IsYumboFalling()) return;

        SetFinishBoxTitle();

        exScript.canWorking = false;

        TextManager.SetText(DynamicTextName.Guide, "message.YumboFalling");
        TextManager.SetText(DynamicTextName.InfoState, "null");
        TextManager.SetText(DynamicTextName.NumberCollision, YCScript.totalDump.ToString());
        timeWaitting += Time.deltaTime;

        // timeWaitting grows only on falling frames. The failure result is posted once, on the
        // frame where it first passes 3 seconds.
        if (timeWaitting > 3 && timeWaitting - Time.deltaTime <= 3)
        {
            this.PostEvent(EventID.FinishedNotify, false);
        }
    }

    private void SetFinishBoxTitle()
    {
        TextManager.SetText(DynamicTextName.NumberCollisonTitle, "notify.NumberDumps");
        TextManager.SetText(DynamicTextName.NumberDropTitle, "null");
        TextManager.SetText(DynamicTextName.NumberDrumTitle, "null");
        TextManager.SetText(DynamicTextName.EvaluationUnit, "null");
    }
}
