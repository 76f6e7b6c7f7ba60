using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Kraken
{
    /// <summary>
    /// The base of every sub, plane and boat: a model that is moved by its subclass, drawn with a
    /// clone of the game's effect, and marked Killed once it has left the play area, after which
    /// the map removes it.
    /// </summary>
    public abstract class Enemy
    {
        public static float PLAY_AREA_X = 600.0f;
        public static float PLAY_AREA_Y = 450.0f;
        public static int KILL_SCORE = 100;

        protected Game game;
        protected GraphicsDevice device;
        protected ContentManager content;
        protected Effect effect;

        protected Model model;
        protected Texture2D[] textures;

        protected Vector3 position;
        protected Vector3 dir;
        protected float speed;
        protected Matrix scale;
        protected Matrix rotation;
        protected float width;
        protected EnemyState state;

        /// <summary>
        /// The subclasses load their model in their own constructors, once this one has run.
        /// </summary>
        public Enemy(Game game, GraphicsDevice device, Vector3 position, Vector3 dir, float scale, float speed, string mod, Effect effect, float width)
        {
            this.game = game;
            this.device = device;
            this.position = position;
            this.dir = dir;
            this.scale = Matrix.CreateScale(scale);
            this.speed = speed;
            this.effect = effect;
            this.width = width;
            rotation = Matrix.Identity;
        }

        public virtual void LoadGraphicsContent(string mod)
        {
            // Create a new content manager to load content used just by this scene.
            content = new ContentManager(game.Services);

            // Load the enemy model from the ContentManager.
            model = content.Load<Model>(mod);

            // Take a copy of its textures
            int i = 0;
            textures = new Texture2D[7];
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    textures[i++] = effect.Texture;
                }
            }

            // Clone the effect, in order to apply its effect to the model
            foreach (ModelMesh mesh in model.Meshes)
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    meshPart.Effect = effect.Clone(device);
                }
        }

        public abstract void SetState(EnemyState state);

        public virtual void Update(GameTime gameTime)
        {
            if (Math.Abs(position.X) > PLAY_AREA_X || Math.Abs(position.Y) > PLAY_AREA_Y)
            {
                state = EnemyState.Killed;
            }
        }

        public virtual void Draw(Matrix view, Matrix projection)
        {
            Matrix world = scale * rotation * Matrix.CreateTranslation(new Vector3(position.X, position.Y, 0));

            int i = 0;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.CurrentTechnique = this.effect.Techniques["Textured"];
                    effect.Parameters["xWorld"].SetValue(world);
                    effect.Parameters["xView"].SetValue(view);
                    effect.Parameters["xEnableLighting"].SetValue(true);
                    effect.Parameters["xLightDirection"].SetValue(new Vector3(-0.5f, 0.5f, -1));
                    effect.Parameters["xAmbient"].SetValue(0.4f);
                    effect.Parameters["xProjection"].SetValue(projection);
                    effect.Parameters["xTexture"].SetValue(textures[i++]);
                }
                mesh.Draw();
            }
        }

        public Vector3 GetPosition()
        {
            return position;
        }

        public EnemyState GetState()
        {
            return state;
        }

        public BoundingSphere getBoundingSphere()
        {
            return new BoundingSphere(position, width / 2);
        }

        /// <summary>
        /// Hit by a tentacle: a moving enemy crashes, knocked along the direction of the blow,
        /// and the kill scores. An enemy that is already crashing scores no more.
        /// </summary>
        public void Die(Vector3 direction)
        {
            if (state != EnemyState.Moving)
            {
                return;
            }
            direction.Normalize();
            dir = direction;
            SetState(EnemyState.Crashing);
            game.GetMap().updateScore(KILL_SCORE);
        }
    }
}
