// Stand-in for the Unity engine's meshes, renderers, materials and resources (not Unity itself).
// Nothing is drawn: meshes and materials only hold their data. Resources are read from
// Assets/Resources/ under the working directory: a TextAsset from a .txt or .bytes file, a Material
// from a .mat file in this stand-in's plain text form (a line each: "shader NAME", "texture NAME",
// "float NAME VALUE"), a Texture2D from an image file by its name (not decoded).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;

        public Vector3 size { get { return max - min; } }

        public Vector3 center { get { return (min + max) / 2; } }

        internal static Bounds Enclosing(IEnumerable<Vector3> points)
        {
            List<Vector3> list = points.ToList();
            if (list.Count == 0) return new Bounds();
            return new Bounds
            {
                min = new Vector3(list.Min(p => p.x), list.Min(p => p.y), list.Min(p => p.z)),
                max = new Vector3(list.Max(p => p.x), list.Max(p => p.y), list.Max(p => p.z))
            };
        }
    }

    public class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0];
        List<int[]> submeshes = new List<int[]> { new int[0] };
        public Vector2[] uv, uv2, uv3;

        public Vector3[] vertices
        {
            get { return (Vector3[])vertexArray.Clone(); }
            set
            {
                vertexArray = (Vector3[])value.Clone();
                bounds = Bounds.Enclosing(vertexArray);
            }
        }

        /// <summary>
        /// Setting them leaves one submesh holding them all.
        /// </summary>
        public int[] triangles
        {
            get { return submeshes.SelectMany(s => s).ToArray(); }
            set
            {
                submeshes.Clear();
                submeshes.Add((int[])value.Clone());
            }
        }

        public int subMeshCount
        {
            get { return submeshes.Count; }
            set
            {
                while (submeshes.Count < value) submeshes.Add(new int[0]);
                if (submeshes.Count > value) submeshes.RemoveRange(value, submeshes.Count - value);
            }
        }

        public void SetTriangles(List<int> triangles, int submesh)
        {
            submeshes[submesh] = triangles.ToArray();
        }

        internal Mesh Copy()
        {
            Mesh copy = (Mesh)MemberwiseClone();
            copy.submeshes = new List<int[]>(submeshes);
            return copy;
        }

        public uint GetIndexCount(int submesh)
        {
            return (uint)submeshes[submesh].Length;
        }

        /// <summary>
        /// Computed from the vertices when they are set.
        /// </summary>
        public Bounds bounds { get; private set; }

        // Bounds follow the vertices; normals and tangents only serve drawing, which is not
        // rebuilt.
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
        public void RecalculateTangents() { }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        bool ownCopy;

        public Mesh sharedMesh
        {
            get { return shared; }
            set
            {
                shared = value;
                ownCopy = false;
            }
        }

        /// <summary>
        /// The filter's own copy of its mesh, made on first reading and shown from then on; a new
        /// one when there is none.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (!ownCopy) shared = shared == null ? new Mesh() : shared.Copy();
                ownCopy = true;
                return shared;
            }
            set { sharedMesh = value; }
        }

        internal override void ResetCopy()
        {
            ownCopy = false;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        // Only drawing reads it.
        public bool allowOcclusionWhenDynamic;
        Material[] slots = new Material[0];
        bool ownCopies;

        public Material[] sharedMaterials
        {
            get { return (Material[])slots.Clone(); }
            set
            {
                slots = (Material[])value.Clone();
                ownCopies = false;
            }
        }

        /// <summary>
        /// The renderer's own copies of its materials, made on first reading.
        /// </summary>
        public Material[] materials
        {
            get
            {
                MakeOwnCopies();
                return (Material[])slots.Clone();
            }
        }

        public Material material
        {
            get
            {
                MakeOwnCopies();
                return slots.Length > 0 ? slots[0] : null;
            }
            set
            {
                if (slots.Length == 0) slots = new Material[1];
                slots[0] = value;
            }
        }

        void MakeOwnCopies()
        {
            if (ownCopies) return;
            slots = slots.Select(m => m == null ? null : new Material(m)).ToArray();
            ownCopies = true;
        }

        internal override void ResetCopy()
        {
            slots = (Material[])slots.Clone();
            ownCopies = false;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>
        /// A copy whose name starts with the original's.
        /// </summary>
        internal Material(Material source)
        {
            name = source.name + " (Instance)";
            shader = source.shader;
            mainTexture = source.mainTexture;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats[name];
        }

        internal string ToText()
        {
            List<string> lines = new List<string> { "shader " + shader.name };
            if (mainTexture != null) lines.Add("texture " + mainTexture.name);
            lines.AddRange(floats.Select(f => "float " + f.Key + " " + f.Value.ToString(CultureInfo.InvariantCulture)));
            return string.Join("\n", lines) + "\n";
        }

        internal static Material FromText(string name, string text)
        {
            Material material = new Material((Shader)null) { name = name };
            foreach (string[] words in text.Split('\n').Select(l => l.Trim().Split(' ')))
            {
                if (words[0] == "shader") material.shader = Shader.Find(words[1]);
                if (words[0] == "texture") material.mainTexture = new Texture2D { name = words[1] };
                if (words[0] == "float") material.floats[words[1]] = float.Parse(words[2], CultureInfo.InvariantCulture);
            }
            return material;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] images = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd", ".tif" };

        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root(), Path.GetDirectoryName(path));
            if (!Directory.Exists(folder)) return null;
            return Directory.GetFiles(folder)
                .Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                .Select(Read).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Every asset of that type in the folder and the folders under it.
        /// </summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(Root(), path);
            if (!Directory.Exists(folder)) return new Object[0];
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(Read).Where(systemTypeInstance.IsInstanceOfType).ToArray();
        }

        static string Root()
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
        }

        static Object Read(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if (extension == ".txt" || extension == ".bytes") return new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
            if (extension == ".mat") return Material.FromText(name, File.ReadAllText(file));
            if (images.Contains(extension)) return new Texture2D { name = name };
            return null;
        }
    }
}
