/*
 * Scrolls the first material's "_DetailTex" leftward at 0.2 UV units per second, derived from
 * elapsed time rather than accumulated.
 */
using UnityEngine;

public class animate_uv1 : MonoBehaviour
{
    GameObject mGameObject;
    Material[] gameObjectMaterials;

    void Start()
    {
        mGameObject = gameObject;
        gameObjectMaterials = mGameObject.renderer.materials;
    }

    void Update()
    {
        gameObjectMaterials[0].SetTextureOffset("_DetailTex", new Vector2(-Time.time * 0.2f, 0.0f));
    }
}
