using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Kraken
{
    /// <summary>
    /// The 3D head of the kraken 
    /// </summary>
    public class Head
    {
        /// <summary>
        /// Head is the kraken's head. It rocks side to side on Y and nods on X when laughing, and
        /// swaps between three models depending on HeadState.
        /// </summary>
        protected Game game;
        protected GraphicsDevice device;
        protected ContentManager content;
        protected Effect effect;

        protected Model model_norm;
        protected Model model_dead;
        protected Model model_smile;

        protected Texture2D[] textures;

        private HeadState state;

        private Vector3 position;
        private Matrix rotation;
        private Matrix scale;

        /// <summary>
        /// rockAngle and nodAngle track the accumulated Y rock and X nod in radians. rockStep and
        /// nodStep are the per-call steps for each.
        /// </summary>
        private float rockAngle, nodAngle;
        private float rockStep, nodStep;

        private int laughCount;

        public Vector3 getPosition()
        {
            return position;
        }

        public Head(Game game, GraphicsDevice device, Effect effect)
        {
            this.game = game;
            this.device = device;
            this.effect = effect;
            // some constants
            rotation = Matrix.Identity;
            scale = Matrix.CreateScale(10);
            rockAngle = 0; nodAngle = 0;
            // 0.001 rad per Update: a full sweep from -PI/8 to +PI/8 takes roughly 785 calls.
            rockStep = 0.001f;
            nodStep = 0.01f;

            // set up laugh thing
            laughCount = 0;

            // The head starts 300 units below the origin, out of view until it is moved by
            // SetPosition.
            position = new Vector3(0, -300, 0);

            // get the model from the pipeline
            model_norm = LoadGraphicsContent(model_norm, "Resources/Tentacle");
            // All three load through one content manager, and each model keeps its own textures
            // in its Tag.
            model_dead = LoadGraphicsContent(model_dead, "Resources/Tentacle_dead");
            model_smile = LoadGraphicsContent(model_smile, "Resources/Tentacle_smile");
        }

        /// <summary>
        /// sets the position value for the body 
        /// </summary>
        /// <param name="pos"></param>
        public void SetPosition(Vector3 pos)
        {
            position = pos;
        }

        public void SetState(HeadState state)
        {
            this.state = state;
        }

        /// <summary>
        /// gets the position of the body - where it stands on the screen relative to the player
        /// </summary>
        /// <returns></returns>
        public Vector3 GetPosition()
        {
            return position;
        }

        public void ResetLaugh()
        {
            laughCount = 0;
        }

        /// <summary>
        /// Updates the laugh state machine. 
        /// </summary>
        /// <returns></returns>
        public int Laugh()
        {
            if (nodAngle < -MathHelper.PiOver4 / 2) 
            {
                // Flipping with doubling here and halving at the top keeps the step alternating
                // between +0.01 and -0.005 rather than growing.
                nodStep = -nodStep*2;
            } 
            else if (nodAngle > MathHelper.PiOver4 / 2)
            {
                nodStep = -nodStep/2;
                laughCount++;
            }
            nodAngle += nodStep;
            // The nod is multiplied into the same matrix as the side-to-side rock, so both motions
            // add up in the drawn pose.
            rotation = rotation * Matrix.CreateRotationX(nodStep);
            return laughCount;
        }

        public virtual Model LoadGraphicsContent(Model m, string filename)
        {
            // Create a content manager, once, to load content used just by this scene.
            if (content == null)
            {
                content = new ContentManager(game.Services);
            }
            
            // Load the head model from the ContentManager.
            m = content.Load<Model>(filename);

            // Take a copy of its textures
            int i = 0;
            // There are only seven slots. A model with more than seven mesh effects would overrun
            // this array.
            textures = new Texture2D[7];
            foreach (ModelMesh mesh in m.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // The textures are captured in mesh/effect order. Draw reads them back in the
                    // same order, so both loops must iterate identically.
                    textures[i++] = effect.Texture;
                }
            }
            m.Tag = textures;

            // Clone the effect, in order to apply its effect to the model
            foreach (ModelMesh mesh in m.Meshes)
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // Each part gets its own clone so that setting per-draw parameters on one
                    // model does not change the shared effect.
                    meshPart.Effect = effect.Clone(device);
                }

            return m;
        }

        public void UnloadGraphicsContent()
        {
            content.Unload();
        }

        public void Update()
        {
            // if the head has turned far enough then turn the other way
            if ((rockAngle < -MathHelper.PiOver4 / 2) || (rockAngle > MathHelper.PiOver4 / 2)) 
            {
                rockStep = -rockStep;
            }
            rockAngle += rockStep;
            rotation = rotation * Matrix.CreateRotationY(rockStep);

        }


        public void Draw(Matrix view, Matrix projection)
        {
            // Z is ignored, so the head is always drawn on the z = 0 plane whatever its stored
            // position.
            Matrix world = scale * rotation * Matrix.CreateTranslation(new Vector3(position.X, position.Y, 0));

            int i = 0;
            Model m = model_norm;
            // Normal, or any state that is not handled, falls back to the default model.
            if (state == HeadState.Dying)
            {
                m = model_dead;
            }
            else if (state == HeadState.Happy)
            {
                m = model_smile;
            }
            Texture2D[] textures = (Texture2D[])m.Tag;
            // Render arm parts
            foreach (ModelMesh mesh in m.Meshes)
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
    }
}
