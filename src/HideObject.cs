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

        // The later worker check runs every frame and decides the final state, so a worker-driven
        // object shows again once the worker is up.
        if (humanScript && humanScript.isFalling)
        {
            objectHide.SetActive(false);
        }

        if (workerScript.isFall) objectHide.SetActive(false);

        else objectHide.SetActive(true);
    }
}
