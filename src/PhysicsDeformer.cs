/*
 * Turns terrain contacts of a bucket collider into digging. OnCollisionEnter on an object tagged
 * Terrain records the contact point and raycasts for a texture coordinate. In the next Update in
 * which BucketShaveSoil reports shaving, one depression is added to the DeformableMesh at that
 * point, and if the ray hit, the coordinate is passed to PaintingTexture.
 */
using UnityEngine;

public class PhysicsDeformer : MonoBehaviour
{
    public DeformableMesh deformableMesh;
    public PaintingTexture paintScript;
    public BucketShaveSoil bucketScript;
    public bool isSetCollider;
    public bool triggerExit;
    private RaycastHit hit;
    private Ray ray;
    [RangeAttribute(0.01f, 1.0f)]
    public float collisionRadius = 0.1f;
    private Vector3 collisionTerrainPoint;
    private Vector2 lastUvCoord = Vector2.zero;
    private Vector3 defaultLocalPos;
    private Quaternion defaultLocalRotation;
    bool canDeform;
    bool canPaint;

    private void Awake()
    {
        isSetCollider = true;
        defaultLocalRotation = transform.localRotation;
        defaultLocalPos = transform.localPosition;
    }

    private void Update()
    {
        // Restores the starting local pose each frame, so collisions cannot move the object away
        // from its parent.
        transform.localPosition = defaultLocalPos;
        transform.localRotation = defaultLocalRotation;

        if (bucketScript.isShaveSoil && canDeform)
        {
            deformableMesh.AddDepression(collisionTerrainPoint, collisionRadius);
            // Cleared so that one contact gives one depression; a new OnCollisionEnter is needed
            // for the next one.
            canDeform = false;
            if (canPaint)
            {
                paintScript.SetUVCoordCollider(hit.textureCoord);

            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Terrain"))
        {
            canDeform = true;
            collisionTerrainPoint = collision.contacts[0].point;
            Vector3 normal = collision.contacts[0].normal;
            // Only the vertical part of the normal is flipped. A normal of (0, 1, 0) gives a
            // downward ray (0, -1, 0) from 0.01 above the point, cast up to 10 units on the
            // Terrain layer.
            normal.y = -collision.contacts[0].normal.y;
            ray.origin = collisionTerrainPoint + (collision.contacts[0].normal * 0.01f);
            ray.direction = normal;
            if (Physics.Raycast(ray, out hit, 10, LayerMask.GetMask("Terrain")))
            {
                canPaint = true;
            }
            else
            {
                canPaint = false;
            }

        }
    }

}
