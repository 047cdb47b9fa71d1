using UnityEngine;

public class HideObject : MonoBehaviour
{
    public GameObject objectHide;

    private HumanManage humanScript;
    private WorkerController workerScript;

    // Use this for initialization
    void Start()
    {
        humanScript = GetComponent<HumanManage>();
        workerScript = GetComponent<WorkerController>();
    }

    // Update is called once per frame
    void Update()
    {

        // A fallen bystander or a fallen worker hides the object; it shows again once neither is
        // down.
        if (humanScript && humanScript.isFalling)
        {
            objectHide.SetActive(false);
        }

        else if (workerScript && workerScript.isFall) objectHide.SetActive(false);

        else objectHide.SetActive(true);
    }
}
