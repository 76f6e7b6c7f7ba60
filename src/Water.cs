/*
 * Draws three tiled, tinted rows of a wave sprite whose horizontal offset oscillates, giving
 * layered moving water. Update only changes waveOffset and its direction of travel, and Draw reads
 * it.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Kraken
{
    class Water
    {
        private SpriteBatch spriteBatch;
        private Texture2D waterSprite;
        private float waveOffset;
        private float waveDirection;

        public Water(Game game)
        {
            this.spriteBatch = new SpriteBatch(game.getDevice());
            this.waterSprite = game.getContent().Load<Texture2D>("Resources/wave");
            this.waveOffset = 0.0f;
            this.waveDirection = 0.2f;
        }

        public void Update(GameTime gameTime)
        {
            this.waveOffset += this.waveDirection;

            // waveOffset swings between 0 and 50 pixels at 0.2 per update, about 250 updates
            // each way.
            if (this.waveOffset >= 50 || this.waveOffset <= 0)
            {
                this.waveDirection *= -1;
            }
        }

        public void Draw()
        {
            // SaveStateMode.SaveState restores the device's render state after End, so later 3D
            // drawing is not left with sprite settings.
            this.spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

            // Each row draws 11 tiles 200 pixels apart, starting at x = -200. The front and back
            // rows shift by +waveOffset and the middle row by -waveOffset, so neighbouring rows
            // slide in opposite directions.
            int x;
            //draw light front (goes far from the map)
            for (x = -1; x < 10; x++)
            {
                spriteBatch.Draw(waterSprite, new Vector2(x * 200 + waveOffset, 468.0f), Color.Blue);
            }

            //draw dark middle
            for (x = -1; x < 10; x++)
            {
                spriteBatch.Draw(waterSprite, new Vector2(x * 200 - waveOffset + 20, 464.0f), Color.CornflowerBlue);
            }

            //draw light end (comes close to map)
            for (x = -1; x < 10; x++)
            {
                spriteBatch.Draw(waterSprite, new Vector2(x * 200 + waveOffset + 40, 460.0f), Color.LightBlue);
            }

            this.spriteBatch.End();
        }
    }
}
