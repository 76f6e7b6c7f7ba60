/*
 * Moves and draws a plane enemy that has a separately spinning propeller. LoadGraphicsContent
 * loads the body and propeller models. It keeps each model's textures in mesh-effect order and
 * gives every mesh part its own clone of the shared effect, and Draw later pairs the textures with
 * those clones in the same order. Update moves the body each call in the Moving or Crashing state,
 * then pins the propeller to a fixed offset from the body before calling the base Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Kraken
{
    internal class P_Plane : Plane
    {
        protected Model prop;
        protected Texture2D[] propTextures;

        private Vector3 propPos;
        private Matrix propRotation;
        private float propInc;

        /// <summary>
        /// Only X and Y of propPos are set here; Update overwrites them with the body offset on
        /// every call, so these values hold only until the first Update.
        /// </summary>
        public P_Plane(Game game, GraphicsDevice device, Vector3 position, Vector3 dir, float scale, float speed, string mod, Effect effect, float width) : base(game, device, position, dir, scale, speed, mod, effect, width) {
            propPos.X = position.X;
            propPos.Y = position.Y;
            propInc = TimeBetweenSmokePlumePuffs;
            propRotation = Matrix.Identity;
        }

        public override void LoadGraphicsContent(string mod)
        {
            // Create a new content manager to load content used just by this scene.
            content = new ContentManager(game.Services);

            // Load the enemy model from the ContentManager.
            model = content.Load<Model>(mod);

            // Take a copy of its textures
            int i = 0;
            // The array is sized for seven, so each model must have no more than seven mesh
            // effects. It is filled before the effects are cloned, which keeps index i in the same
            // mesh.Effects order that Draw walks.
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
                    // Each part gets its own clone, so the per-mesh parameters set in Draw, such
                    // as xTexture, do not overwrite one another.
                    meshPart.Effect = effect.Clone(device);
                }

            // The propeller path is fixed, so every P_Plane uses the same propeller model whatever
            // mod is.
            prop = content.Load<Model>("Resources/P_Planepropellar");
            i = 0;
            propTextures = new Texture2D[7];
            foreach (ModelMesh mesh in prop.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    propTextures[i++] = effect.Texture;
                }
            }

            foreach (ModelMesh mesh in prop.Meshes)
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    meshPart.Effect = effect.Clone(device);
                }
        }

        public override void Update(GameTime gameTime)
        {
            if (state == EnemyState.Moving)
            {
                // Bobbing: angle grows 0.05 per call and Y shifts by sin(angle)/4, at most a
                // quarter unit, so the cycle repeats about every 126 calls; this movement is per
                // call, not scaled by elapsed time.
                angle += 0.05f;
                this.position += dir * speed;
                position.Y += (float)Math.Sin(angle) / 4;
                // rot reverses inc once it passes plus or minus PiOver4/2 (about 0.39 rad), while
                // the model itself turns by twice inc.
                if ((rot < -MathHelper.PiOver4 / 2) || (rot > MathHelper.PiOver4 / 2))
                {
                    inc = -inc;
                }
                rot += inc;           
                rotation *= Matrix.CreateRotationX(inc * 2);
                propRotation *= Matrix.CreateRotationY(propInc);
            }

            if (state == EnemyState.Crashing)
            {
                // A crashing plane tumbles Pi/64 per call, a full turn in 128 calls. With dir
                // (1,0,0) and speed 2 it moves X +1 and Y -3 each call.
                rotation *= Matrix.CreateRotationX(MathHelper.Pi / 64);
                position.X += dir.X * (speed / 2);
                position.Y += dir.Y * speed - 3;
                float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
                UpdateSmokePlume(dt);
            }
            // The propeller is kept 3 units left of and 17 units above the body on every call,
            // whatever the state.
            propPos.X = position.X - 3;
            propPos.Y = position.Y + 17;
            base.Update(gameTime);
        }

        public override void Draw(Matrix view, Matrix projection)
        {
            Matrix world = scale * rotation * Matrix.CreateTranslation(new Vector3(position.X, position.Y, 0));

            int i = 0;
            // Render plane parts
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

            // The propeller's world uses the shared scale but its own spin, and its Z is fixed at
            // 0 like the body's.
            world = scale * propRotation * Matrix.CreateTranslation(new Vector3(propPos.X, propPos.Y, 0));
            i = 0;
            // Render propeller parts
            foreach (ModelMesh mesh in prop.Meshes)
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
                    effect.Parameters["xTexture"].SetValue(propTextures[i++]);
                }
                mesh.Draw();
            }
        }
    }
}
