using UnityEngine;

public class move : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Back times -5 is forward: moves 5 units per second along local +Z.
        transform.Translate(Vector3.back * -5.0f * Time.deltaTime);
    }
}
