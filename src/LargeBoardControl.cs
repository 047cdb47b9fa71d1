using UnityEngine;

/// <summary>
/// The large board shown behind the settings and question boards while one of them is open. The
/// stage scripts ask it whether a board is open, so Instance makes one when the scene has none.
/// </summary>
public class LargeBoardControl : MonoBehaviour
{
    private static LargeBoardControl instance;

    public GameObject largeBoard; // backing board object, may be left empty
    private bool isActive;

    public static LargeBoardControl Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<LargeBoardControl>();
                if (instance == null)
                {
                    instance = new GameObject("LargeBoardControl").AddComponent<LargeBoardControl>();
                }
            }
            return instance;
        }
    }

    public void OnShow()
    {
        isActive = true;
        if (largeBoard)
            largeBoard.SetActive(true);
    }

    public void OnHide()
    {
        isActive = false;
        if (largeBoard)
            largeBoard.SetActive(false);
    }

    public bool IsActive()
    {
        return isActive;
    }
}
