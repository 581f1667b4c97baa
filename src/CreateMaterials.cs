/*
 * When doIt is set, Start loads every texture in a Resources subfolder, builds a Standard-shader
 * material for each one not named with a leading dash, and saves it as an asset through the editor
 * asset database.
 */
using UnityEngine;

public class CreateMaterials : MonoBehaviour {

    public bool doIt = false;

    [Header("Resources/Textures/")]
    public string texturesFolder;
    public string saveMaterialsFolder;

    void Start () {

        if (doIt)
        {
            Object[] objs = Resources.LoadAll("Textures/" + texturesFolder, typeof(Texture));
            Debug.Log(objs.Length);

            foreach (Object textureObj in objs)
            {
                // Only a dash at index 0 skips a texture: "-old" is skipped, "brick-red" is kept.
                if ((textureObj as Texture).name.IndexOf("-") != 0)
                {
                    Debug.Log((textureObj as Texture).name);
                    Material mat = new Material(Shader.Find("Standard"));
                    mat.mainTexture = textureObj as Texture;
                    mat.name = (textureObj as Texture).name;
                    mat.SetFloat("_Glossiness", 0.2f);
                    mat.SetFloat("_Metallic", 0.15f);
                    // The material's name, copied from its texture, becomes the .mat file name.
                    SaveObjectToFile(mat, "Assets/Resources/Textures/" + saveMaterialsFolder + "/" + mat.name + ".mat");
                }
            }
        }

    }

    public static void SaveObjectToFile(Object obj, string fileName)
    {
        UnityEditor.AssetDatabase.CreateAsset(obj, fileName);
    }
}
