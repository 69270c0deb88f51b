// Stand-in for Unity's standard-assets image-effect base (no engine here): it only makes the material from the shader.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
    public Shader shader;

    private Material instanceMaterial;

    protected Material material
    {
        get
        {
            if (instanceMaterial == null)
            {
                instanceMaterial = new Material(shader);
            }
            return instanceMaterial;
        }
    }
}
