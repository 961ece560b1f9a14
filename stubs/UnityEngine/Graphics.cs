// Stand-in for the Unity engine's textures, materials and meshes: nothing is drawn, each object
// keeps what is set on it. Images are decoded and encoded with StbImageSharp and StbImageWriteSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { R8, RGB24, RGBA32, RFloat, RGFloat }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] m_Data;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear = false)
        {
            Reinitialize(width, height, textureFormat);
        }

        void Reinitialize(int width, int height, TextureFormat textureFormat)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            int bytesPerPixel = textureFormat switch
            {
                TextureFormat.R8 => 1,
                TextureFormat.RGB24 => 3,
                TextureFormat.RGFloat => 8,
                _ => 4,
            };
            m_Data = new byte[width * height * bytesPerPixel];
        }

        public void LoadRawTextureData(IntPtr data, int size)
        {
            if (m_Data.Length != size) m_Data = new byte[size];
            Marshal.Copy(data, m_Data, 0, size);
        }

        public void LoadRawTextureData(byte[] data) => m_Data = (byte[])data.Clone();

        public byte[] GetRawTextureData() => (byte[])m_Data.Clone();

        /// <summary>
        /// Does nothing here, since the pixels live only in the array; Unity uploads them to the
        /// GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Decodes a JPG or PNG into RGB24 at the image's size; false when the bytes can't be
        /// decoded.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlue); }
            catch (Exception) { return false; }
            Reinitialize(image.Width, image.Height, TextureFormat.RGB24);
            m_Data = image.Data;
            return true;
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            var stream = new MemoryStream();
            var components = format == TextureFormat.RGB24 ? StbImageWriteSharp.ColorComponents.RedGreenBlue : StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha;
            new ImageWriter().WriteJpg(m_Data, width, height, components, stream, quality);
            return stream.ToArray();
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with the name; Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

        public Shader shader { get; }
        public Material(Shader shader) { this.shader = shader; }

        public void SetTexture(string name, Texture value) => m_Textures[name] = value;
        /// <summary>
        /// A name never set throws KeyNotFoundException in this stub, where Unity returns null;
        /// GetVector likewise throws where Unity gives a zero vector.
        /// </summary>
        public Texture GetTexture(string name) => m_Textures[name];
        public void SetVector(string name, Vector4 value) => m_Vectors[name] = value;
        public Vector4 GetVector(string name) => m_Vectors[name];
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector2[] uv;
        public int[] triangles;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }
}
