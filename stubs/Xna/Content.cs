// Stand-in for XNA 3.0's ContentManager (Microsoft.Xna.Framework.Content). There is no content
// pipeline here, so it reads the resource sources beside the program, <exe folder>/<name>.<ext>:
// a texture from .png, a sprite font from the .spritefont XML (FontName, Size), an effect from the
// .fx source (its technique, pass and parameter names) and a model from a DirectX text .x file
// (the vertices and faces of each Mesh). A missing file throws, as XNA's does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        private IServiceProvider services;
        private Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider services)
        {
            this.services = services;
        }

        public T Load<T>(string assetName)
        {
            object asset;
            if (!loaded.TryGetValue(assetName, out asset))
            {
                asset = Read(typeof(T), assetName);
                loaded[assetName] = asset;
            }
            return (T)asset;
        }

        public void Unload()
        {
            loaded.Clear();
        }

        private object Read(Type type, string assetName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assetName);
            GraphicsDevice device = ((IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            if (type == typeof(Texture2D))
            {
                return new Texture2D(new Bitmap(new MemoryStream(File.ReadAllBytes(path + ".png"))));
            }
            if (type == typeof(SpriteFont))
            {
                XElement asset = XDocument.Load(path + ".spritefont").Descendants("Asset").First();
                return new SpriteFont(new Font((string)asset.Element("FontName"), (float)asset.Element("Size"), GraphicsUnit.Pixel));
            }
            if (type == typeof(Effect))
            {
                return ReadEffect(device, File.ReadAllText(path + ".fx"));
            }
            if (type == typeof(Model))
            {
                return ReadModel(device, File.ReadAllText(path + ".x"));
            }
            throw new NotSupportedException(type.Name);
        }

        private static Effect ReadEffect(GraphicsDevice device, string source)
        {
            Dictionary<string, int> passCounts = new Dictionary<string, int>();
            string technique = null;
            foreach (Match m in Regex.Matches(source, @"\b(technique|pass)\s+(\w+)"))
            {
                if (m.Groups[1].Value == "technique")
                {
                    technique = m.Groups[2].Value;
                    passCounts[technique] = 0;
                }
                else if (technique != null)
                {
                    passCounts[technique]++;
                }
            }
            // The parameters are the uniform globals: a line that starts with a type and a name.
            IEnumerable<string> parameters = Regex.Matches(source, @"^(?:float4x4|float3|float|bool|Texture)\s+(\w+)\s*;", RegexOptions.Multiline)
                .Cast<Match>().Select(m => m.Groups[1].Value);
            return new Effect(device, passCounts, parameters);
        }

        /// <summary>
        /// Each Mesh block becomes one mesh with one part: its vertex list, then its faces, each
        /// face a count and that many indices, split into a fan of triangles.
        /// </summary>
        private static Model ReadModel(GraphicsDevice device, string source)
        {
            Model model = new Model();
            foreach (Match m in Regex.Matches(source, @"\bMesh\b[^{]*\{"))
            {
                string[] tokens = Regex.Split(source.Substring(m.Index + m.Length).TrimStart(), @"[;,\s]+");
                int next = 0;
                Func<float> read = () => float.Parse(tokens[next++], CultureInfo.InvariantCulture);

                ModelMeshPart part = new ModelMeshPart();
                part.vertices = new Vector3[(int)read()];
                for (int i = 0; i < part.vertices.Length; i++)
                {
                    part.vertices[i] = new Vector3(read(), read(), read());
                }
                part.triangles = new List<int>();
                int faces = (int)read();
                for (int f = 0; f < faces; f++)
                {
                    int[] corners = new int[(int)read()];
                    for (int c = 0; c < corners.Length; c++)
                    {
                        corners[c] = (int)read();
                    }
                    for (int c = 1; c + 1 < corners.Length; c++)
                    {
                        part.triangles.AddRange(new[] { corners[0], corners[c], corners[c + 1] });
                    }
                }
                part.Effect = new BasicEffect(device);

                ModelMesh mesh = new ModelMesh(device);
                mesh.MeshParts.Add(part);
                model.Meshes.Add(mesh);
            }
            return model;
        }
    }
}
