// Stand-in for XNA 3.0's graphics (Microsoft.Xna.Framework.Graphics): only the members that
// Kraken calls, drawn with plain GDI+ into a back buffer. Sprites draw the texture's bitmap
// (tinted by their colour), text draws with the font, and triangles are placed through the
// effect's xWorld * xView * xProjection and filled flat in the colour of its xTexture (grey when
// none). No shader runs and there is no depth buffer: what is drawn later lies on top.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Numerics;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum PrimitiveType { TriangleList, TriangleFan }
    public enum SpriteBlendMode { AlphaBlend }
    public enum SpriteSortMode { Deferred, Immediate }
    public enum SaveStateMode { SaveState }
    public enum SpriteEffects { None }

    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public struct Viewport
    {
        public int Width;
        public int Height;
    }

    public struct VertexElement
    {
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice device, VertexElement[] elements)
        {
        }
    }

    public struct VertexPositionNormalTexture
    {
        public static readonly VertexElement[] VertexElements = new VertexElement[3];

        /// <summary>
        /// Only the position is drawn: fills are flat, so normal and texture coordinate go unused.
        /// </summary>
        public Vector3 Position;

        public VertexPositionNormalTexture(Vector3 position, Vector3 normal, Vector2 textureCoordinate)
        {
            Position = position;
        }
    }

    public class GraphicsDevice
    {
        internal Bitmap backBuffer;
        internal System.Drawing.Graphics surface;
        /// <summary>
        /// The effect whose pass was begun last; DrawUserPrimitives draws through it.
        /// </summary>
        internal Effect activeEffect;

        public VertexDeclaration VertexDeclaration { get; set; }

        public Viewport Viewport
        {
            get { return new Viewport { Width = backBuffer.Width, Height = backBuffer.Height }; }
        }

        internal void Resize(int width, int height)
        {
            backBuffer = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
            surface = System.Drawing.Graphics.FromImage(backBuffer);
        }

        public void Clear(Color color)
        {
            surface.Clear(color.ToDrawing());
        }

        /// <summary>
        /// The device's VertexDeclaration is not read here, where XNA lays the vertices out by it.
        /// </summary>
        public void DrawUserPrimitives(PrimitiveType primitiveType, VertexPositionNormalTexture[] vertices, int vertexOffset, int primitiveCount)
        {
            List<int> triangles = new List<int>();
            for (int i = 0; i < primitiveCount; i++)
            {
                if (primitiveType == PrimitiveType.TriangleList)
                {
                    triangles.AddRange(new[] { vertexOffset + 3 * i, vertexOffset + 3 * i + 1, vertexOffset + 3 * i + 2 });
                }
                else
                {
                    triangles.AddRange(new[] { vertexOffset, vertexOffset + i + 1, vertexOffset + i + 2 });
                }
            }
            DrawTriangles(activeEffect, vertices.Select(v => v.Position).ToArray(), triangles);
        }

        internal void DrawTriangles(Effect effect, Vector3[] points, IList<int> triangles)
        {
            Matrix4x4 transform = effect.MatrixOf("xWorld") * effect.MatrixOf("xView") * effect.MatrixOf("xProjection");
            Texture2D texture = effect.Parameters["xTexture"].value as Texture2D;
            using (Brush brush = new SolidBrush(texture == null ? System.Drawing.Color.Gray : texture.flatColor))
            {
                for (int t = 0; t + 2 < triangles.Count; t += 3)
                {
                    PointF[] corners = new PointF[3];
                    bool visible = true;
                    for (int c = 0; c < 3; c++)
                    {
                        Vector4 clip = Vector4.Transform(new Vector4(points[triangles[t + c]].ToNumerics(), 1), transform);
                        visible &= clip.W > 0;
                        corners[c] = new PointF((clip.X / clip.W + 1) * backBuffer.Width / 2, (1 - clip.Y / clip.W) * backBuffer.Height / 2);
                    }
                    if (visible && corners.All(p => !float.IsNaN(p.X) && !float.IsNaN(p.Y)))
                    {
                        surface.FillPolygon(brush, corners);
                    }
                }
            }
        }
    }

    public class Texture2D
    {
        internal Bitmap bitmap;
        internal System.Drawing.Color flatColor;

        internal Texture2D(Bitmap bitmap)
        {
            this.bitmap = bitmap;
            // Triangles use only this centre pixel as their fill, where XNA samples the texture
            // across each triangle.
            flatColor = bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2);
        }

        public int Width { get { return bitmap.Width; } }
        public int Height { get { return bitmap.Height; } }
    }

    public class SpriteFont
    {
        internal Font font;

        internal SpriteFont(Font font)
        {
            this.font = font;
        }
    }

    public class SpriteBatch
    {
        private GraphicsDevice device;

        public SpriteBatch(GraphicsDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// Begin and End hold no batch: each Draw paints at once, where XNA's Deferred mode queues
        /// sprites until End, and a Draw outside Begin and End is not rejected here, unlike XNA,
        /// which throws.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode) { }
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
        public void End() { }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color)
        {
            Draw(texture, position, source, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Rectangle destination, Color color)
        {
            Paint(texture, new RectangleF(destination.X, destination.Y, destination.Width, destination.Height), null, color);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Rectangle from = source ?? new Rectangle(0, 0, texture.Width, texture.Height);
            System.Drawing.Graphics g = device.surface;
            System.Drawing.Drawing2D.Matrix saved = g.Transform;
            g.TranslateTransform(position.X, position.Y);
            g.RotateTransform(rotation * 180 / (float)Math.PI);
            g.ScaleTransform(scale, scale);
            Paint(texture, new RectangleF(-origin.X, -origin.Y, from.Width, from.Height), from, color);
            g.Transform = saved;
        }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            using (Brush brush = new SolidBrush(color.ToDrawing()))
            {
                device.surface.DrawString(text, font.font, brush, position.X, position.Y);
            }
        }

        /// <summary>
        /// White draws the bitmap as it is; any other colour multiplies it, alpha included.
        /// </summary>
        private void Paint(Texture2D texture, RectangleF destination, Rectangle? source, Color tint)
        {
            Rectangle from = source ?? new Rectangle(0, 0, texture.Width, texture.Height);
            ImageAttributes attributes = null;
            if (tint.R != 255 || tint.G != 255 || tint.B != 255 || tint.A != 255)
            {
                ColorMatrix multiply = new ColorMatrix();
                multiply.Matrix00 = tint.R / 255f;
                multiply.Matrix11 = tint.G / 255f;
                multiply.Matrix22 = tint.B / 255f;
                multiply.Matrix33 = tint.A / 255f;
                attributes = new ImageAttributes();
                attributes.SetColorMatrix(multiply);
            }
            device.surface.DrawImage(texture.bitmap, System.Drawing.Rectangle.Round(destination), from.X, from.Y, from.Width, from.Height, GraphicsUnit.Pixel, attributes);
        }
    }

    public class EffectParameter
    {
        internal object value;

        /// <summary>
        /// Any object is stored, where XNA's SetValue overloads throw when the value's type does
        /// not match the parameter's.
        /// </summary>
        public void SetValue(object value)
        {
            this.value = value;
        }
    }

    public class EffectPass
    {
        private Effect effect;

        internal EffectPass(Effect effect)
        {
            this.effect = effect;
        }

        public void Begin()
        {
            effect.device.activeEffect = effect;
        }

        public void End() { }
    }

    public class EffectTechnique
    {
        public List<EffectPass> Passes = new List<EffectPass>();
    }

    /// <summary>
    /// Holds the technique, pass and parameter names of an effect source and the values set on
    /// its parameters.
    /// </summary>
    public class Effect
    {
        internal GraphicsDevice device;
        private Dictionary<string, int> passCounts;

        /// <summary>
        /// An unknown name throws KeyNotFoundException here, where XNA's parameter collection
        /// returns null.
        /// </summary>
        public Dictionary<string, EffectParameter> Parameters = new Dictionary<string, EffectParameter>();
        public Dictionary<string, EffectTechnique> Techniques = new Dictionary<string, EffectTechnique>();
        public EffectTechnique CurrentTechnique { get; set; }

        internal Effect(GraphicsDevice device, Dictionary<string, int> passCounts, IEnumerable<string> parameterNames)
        {
            this.device = device;
            this.passCounts = passCounts;
            foreach (KeyValuePair<string, int> technique in passCounts)
            {
                Techniques[technique.Key] = new EffectTechnique();
                for (int i = 0; i < technique.Value; i++)
                {
                    Techniques[technique.Key].Passes.Add(new EffectPass(this));
                }
            }
            CurrentTechnique = Techniques.Values.FirstOrDefault();
            foreach (string name in parameterNames)
            {
                Parameters[name] = new EffectParameter();
            }
        }

        public Effect Clone(GraphicsDevice device)
        {
            Effect clone = new Effect(device, passCounts, Parameters.Keys);
            foreach (KeyValuePair<string, EffectParameter> parameter in Parameters)
            {
                clone.Parameters[parameter.Key].value = parameter.Value.value;
            }
            return clone;
        }

        public void Begin() { }
        public void End() { }

        internal Matrix4x4 MatrixOf(string name)
        {
            object value = Parameters[name].value;
            return value == null ? Matrix4x4.Identity : ((Matrix)value).M;
        }
    }

    /// <summary>
    /// The effect a loaded model's parts start with: it carries no parameters, only the texture.
    /// </summary>
    public class BasicEffect : Effect
    {
        internal BasicEffect(GraphicsDevice device) : base(device, new Dictionary<string, int>(), new string[0])
        {
        }

        /// <summary>
        /// Only stored: DrawTriangles takes a part's colour from the xTexture parameter, never from
        /// this, while XNA's BasicEffect draws its Texture when TextureEnabled is set.
        /// </summary>
        public Texture2D Texture { get; set; }
    }

    public class ModelMeshPart
    {
        internal Vector3[] vertices;
        internal List<int> triangles;

        public Effect Effect { get; set; }
    }

    public class ModelMesh
    {
        private GraphicsDevice device;

        public List<ModelMeshPart> MeshParts = new List<ModelMeshPart>();

        internal ModelMesh(GraphicsDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// The effects of the parts, as they are now.
        /// </summary>
        public IEnumerable<Effect> Effects
        {
            get { return MeshParts.Select(part => part.Effect).ToList(); }
        }

        public void Draw()
        {
            foreach (ModelMeshPart part in MeshParts)
            {
                device.DrawTriangles(part.Effect, part.vertices, part.triangles);
            }
        }
    }

    public class Model
    {
        public List<ModelMesh> Meshes = new List<ModelMesh>();

        public object Tag { get; set; }
    }
}
