/*
 * Reads the text asset "Maps/map1" line by line through a small mode switch. It then,
 * independently of the file contents, builds one mesh from a fixed table of 18 vertices and shows
 * it on a new object with the inspector-assigned material.
 */
using UnityEngine;

public class LoadMapFile : MonoBehaviour
{
    private enum LoadMapMode : int
    {
        _skip,
        _brush,
        _entity
    }

    public class LoadedBrush
    {
        
    }

    public Material material;

    // Start is called before the first frame update
    void Start()
    {
        // The asset must exist under a Resources folder; Resources.Load returns null otherwise,
        // and reading bytes from it then throws.
        TextAsset textAsset = Resources.Load<TextAsset>("Maps/map1");
        // ASCII decoding turns any byte above 127 into '?'; splitting on '\n' alone leaves '\r' at
        // the ends of lines from CRLF files.
        string[] lines = System.Text.Encoding.ASCII.GetString(textAsset.bytes).Split('\n');
        Debug.Log(lines[0]);

        // Only the _skip case changes the mode, so the first line beginning with "// brush" or "//
        // entity" sets the mode for every remaining line.
        LoadMapMode loadMapMode = LoadMapMode._skip;
        

        for(int n=0; n<lines.Length; n++)
        {
            if (lines[n].Length > 0)
            {
             
                switch (loadMapMode)
                {
                    case LoadMapMode._skip:
                        {
                            // IndexOf == 0 tests for a prefix, so a trailing '\r' or anything
                            // after the marker does not matter.
                            if(lines[n].IndexOf("// brush") == 0)
                            {
                                loadMapMode = LoadMapMode._brush;
                                break;
                            }

                            if (lines[n].IndexOf("// entity") == 0)
                            {
                                loadMapMode = LoadMapMode._entity;
                                break;
                            }
                        }
                        break;
                    case LoadMapMode._brush:
                        {
                        }
                        break;
                    case LoadMapMode._entity:
                        {
                        }
                        break;

                    default:
                        break;
                }
            }
        }


        GameObject testGo = new GameObject("go");

        testGo.transform.position = Vector3.zero;

        testGo.AddComponent<MeshFilter>();
        testGo.AddComponent<MeshRenderer>();

        Mesh mesh = new Mesh();

        Vector3 []vertexTable = new Vector3[18];

        vertexTable[0] = new Vector3(864, 576, 0);
        vertexTable[1] = new Vector3(864, 544, 0);
        vertexTable[2] = new Vector3(864, 480, 352);
        vertexTable[3] = new Vector3(0, 576, 352);
        vertexTable[4] = new Vector3(0, 480, 352);
        vertexTable[5] = new Vector3(0, 544, 0);
        vertexTable[6] = new Vector3(0, 576, 0);
        vertexTable[7] = new Vector3(864, 576, 0);
        vertexTable[8] = new Vector3(864, 576, 352);
        vertexTable[9] = new Vector3(0, 544, 0);
        vertexTable[10] = new Vector3(0, 480, 352);
        vertexTable[11] = new Vector3(864, 480, 352);
        vertexTable[12] = new Vector3(864, 480, 352);
        vertexTable[13] = new Vector3(0, 480, 352);
        vertexTable[14] = new Vector3(0, 576, 352);
        vertexTable[15] = new Vector3(0, 544, 0);
        vertexTable[16] = new Vector3(864, 544, 0);
        vertexTable[17] = new Vector3(864, 576, 0);

        // Divides every coordinate by 100, so (864, 576, 352) becomes (8.64, 5.76, 3.52) in scene
        // units.
        for(int n=0; n<18; n++)
        {
            vertexTable[n].x /= 100.0f;
            vertexTable[n].y /= 100.0f;
            vertexTable[n].z /= 100.0f;
        }

        // Six triangles over consecutive vertex triples, each with its last two indices swapped
        // (0,2,1), which reverses the winding order and so which side of each triangle faces
        // outward.
        int[] triangleTable = { 0, 2, 1, 3, 5, 4, 6, 8, 7, 9, 11, 10, 12, 14, 13, 15, 17, 16 };

        mesh.vertices = vertexTable;
        mesh.triangles = triangleTable;

        mesh.RecalculateNormals();

        testGo.GetComponent<Renderer>().material = material;
        testGo.GetComponent<MeshFilter>().sharedMesh = mesh;
        
    }

    void Update()
    {
        
    }
}
