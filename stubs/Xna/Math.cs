// Stand-in for XNA 3.0's math types (Microsoft.Xna.Framework): only the members that Kraken
// calls. Vectors have mutable fields as in XNA; Matrix keeps XNA's row-vector convention and is
// carried by System.Numerics.Matrix4x4, which uses the same one.
using System;
using System.Numerics;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public static readonly Vector2 Zero = new Vector2(0, 0);

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float LengthSquared()
        {
            return X * X + Y * Y + Z * Z;
        }

        public float Length()
        {
            return (float)Math.Sqrt(LengthSquared());
        }

        /// <summary>
        /// As in XNA, a zero vector becomes NaN.
        /// </summary>
        public void Normalize()
        {
            float length = Length();
            X /= length;
            Y /= length;
            Z /= length;
        }

        public static Vector3 Normalize(Vector3 value)
        {
            value.Normalize();
            return value;
        }

        public static Vector3 Transform(Vector3 position, Matrix matrix)
        {
            System.Numerics.Vector3 v = System.Numerics.Vector3.Transform(position.ToNumerics(), matrix.M);
            return new Vector3(v.X, v.Y, v.Z);
        }

        internal System.Numerics.Vector3 ToNumerics()
        {
            return new System.Numerics.Vector3(X, Y, Z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }
    }

    public struct Matrix
    {
        internal Matrix4x4 M;

        public static readonly Matrix Identity = new Matrix(Matrix4x4.Identity);

        internal Matrix(Matrix4x4 m)
        {
            M = m;
        }

        public static Matrix CreateScale(float scale) { return new Matrix(Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateRotationX(float radians) { return new Matrix(Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return new Matrix(Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return new Matrix(Matrix4x4.CreateRotationZ(radians)); }
        public static Matrix CreateTranslation(Vector3 position) { return new Matrix(Matrix4x4.CreateTranslation(position.ToNumerics())); }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float near, float far)
        {
            return new Matrix(Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, near, far));
        }

        public static Matrix CreateLookAt(Vector3 camera, Vector3 target, Vector3 up)
        {
            return new Matrix(Matrix4x4.CreateLookAt(camera.ToNumerics(), target.ToNumerics(), up.ToNumerics()));
        }

        public static Matrix operator *(Matrix a, Matrix b) { return new Matrix(a.M * b.M); }
    }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float PiOver4 = (float)(Math.PI / 4);
    }

    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }
    }

    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction)
        {
            Position = position;
            Direction = direction;
        }

        /// <summary>
        /// The distance along the ray, in world units, to where it enters the sphere: 0 when it
        /// starts inside, null when it misses. As in XNA, Direction is taken to be a unit vector.
        /// </summary>
        public float? Intersects(BoundingSphere sphere)
        {
            Vector3 toCenter = sphere.Center - Position;
            float radius2 = sphere.Radius * sphere.Radius;
            if (toCenter.LengthSquared() <= radius2)
            {
                return 0f;
            }
            float along = toCenter.X * Direction.X + toCenter.Y * Direction.Y + toCenter.Z * Direction.Z;
            float miss2 = toCenter.LengthSquared() - along * along;
            if (along < 0 || miss2 > radius2)
            {
                return null;
            }
            return along - (float)Math.Sqrt(radius2 - miss2);
        }
    }

    public struct Color
    {
        public byte R, G, B, A;

        public static readonly Color White = new Color(255, 255, 255);
        public static readonly Color Blue = new Color(0, 0, 255);
        public static readonly Color LightBlue = new Color(173, 216, 230);
        public static readonly Color CornflowerBlue = new Color(100, 149, 237);

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        internal System.Drawing.Color ToDrawing()
        {
            return System.Drawing.Color.FromArgb(A, R, G, B);
        }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }
}
