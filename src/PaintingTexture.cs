/*
 * Paints onto a canvas by spawning brush sprites under brushContainer at the coordinate given by
 * SetUVCoordCollider. Update paints when the coordinate moves and repeats a still coordinate up to
 * five times; a zero coordinate means there is nothing to paint. After 1000 brushes the canvas
 * render texture is copied into a new Texture2D that becomes the material's texture, and the brush
 * objects are destroyed. Painting pauses until a short delay has passed.
 */
using UnityEngine;

public class PaintingTexture : MonoBehaviour
{
    private const int MAX_BRUSH_COUNT = 1000;

    public GameObject brushContainer;
    public Camera canvasCam;

    public RenderTexture canvasTexture;
    public Material baseMaterial;
    private int brushCounter;
    private int repaintCount;

    private Vector2 uvCoord;
    private Vector2 lastUvCoord;
    private bool saving;

    private Object resourceBrush;
[RangeAttribute(0.0f, 10.0f)]
    public float brushSize = 1.0f;
    public Color brushColor = Color.grey;
        
    private void Start()
    {
        // The material shows the live render texture until the first bake replaces it.
        baseMaterial.mainTexture = canvasTexture;
        resourceBrush = Resources.Load("TexturePainter-Instances/BrushEntity");

    }

    private void Update()
    {
        // A coordinate within 0.001 of the last painted one counts as still; repaints stop after
        // five frames until it moves.
        if (Vector2.Distance(lastUvCoord, uvCoord) < 0.001f && uvCoord != Vector2.zero)
        {
            if (repaintCount < 5)
            {
                PaintColor();
                repaintCount++;
            }
        }
        else
        {
            if (uvCoord != Vector2.zero)
            {
                PaintColor();
                repaintCount = 0;
                lastUvCoord = uvCoord;
            }
        }
    }

    private void PaintColor()
    {
        if (saving)
        {
            return;
        }

        Vector3 worldUVPos = Vector3.zero;
        if (HitTestUVPosition(ref worldUVPos))
        {
            InstantiateNewBrush(worldUVPos);
        }

        brushCounter++;
        // Once 1000 brushes have been counted, painting is blocked and the bake runs 0.1 seconds
        // later. Saved lifts the block a further 0.1 seconds on.
        if (brushCounter >= MAX_BRUSH_COUNT)
        {
            saving = true;
            Invoke("SaveTexture", 0.1f);
        }
    }

    private void SaveTexture()
    {
        brushCounter = 0;
        // ReadPixels copies from the active render texture, so the canvas is made active for the
        // read and reset afterwards.
        RenderTexture.active = canvasTexture;

        Texture2D tex = new Texture2D(canvasTexture.width, canvasTexture.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, canvasTexture.width, canvasTexture.height), 0, 0);
        tex.Apply();

        RenderTexture.active = null;
        // The texture of the previous bake is released; the canvas itself stays.
        if (baseMaterial.mainTexture != canvasTexture) Destroy(baseMaterial.mainTexture);
        baseMaterial.mainTexture = tex;

        // The brushes under the container are removed after the copy, so the count restarts from
        // an empty container.
        foreach (Transform t in brushContainer.transform)
        {
            Destroy(t.gameObject);
        }

        Invoke("Saved", 0.1f);
    }

    private void Saved()
    {
        saving = false;
    }

    private void InstantiateNewBrush(Vector2 _uvWorldPos)
    {
        GameObject brushObj = Instantiate(resourceBrush) as GameObject;
        brushObj.GetComponent<SpriteRenderer>().color = brushColor;
        brushColor.a = brushSize * 2.0f;
        brushObj.transform.parent = brushContainer.transform;
        brushObj.transform.localPosition = _uvWorldPos;
        brushObj.transform.localScale = Vector3.one * brushSize;
    }

    private bool HitTestUVPosition(ref Vector3 uvWorldPosition)
    {
        if (uvCoord != Vector2.zero)
        {
            // Shifts the coordinate by the canvas camera's orthographic size; with size 0.5, the
            // coordinate (0.5, 0.5) becomes (0, 0).
            uvWorldPosition.x = uvCoord.x - canvasCam.orthographicSize;
            uvWorldPosition.y = uvCoord.y - canvasCam.orthographicSize;
            uvWorldPosition.z = 0.0f;

            return true;
        }
        else
        {
            return false;
        }
    }

    public void SetUVCoordCollider(Vector2 _uvCoord)
    {
        uvCoord = _uvCoord;
    }
}
