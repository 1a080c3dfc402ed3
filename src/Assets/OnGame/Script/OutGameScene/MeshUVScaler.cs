/*
 * Once in Start, rewrites each UV of this object's mesh as uv * scale + offset, then assigns the
 * array back so the mesh takes the change.
 */
using UnityEngine;

public class MeshUVScaler : MonoBehaviour {
    public Vector2 offset = new Vector2(0.0f, 0.0f);
    public Vector2 scale = new Vector2(1.0f, 1.0f);
    void Start() {
        Vector2[] uvs = GetComponent<MeshFilter>().mesh.uv;
        for (int i = 0; i < uvs.Length; i++)
        {
            uvs[i].x = uvs[i].x * scale.x + offset.x;
            uvs[i].y = uvs[i].y * scale.y + offset.y;
        }
        GetComponent<MeshFilter>().mesh.uv = uvs;
    }
}
